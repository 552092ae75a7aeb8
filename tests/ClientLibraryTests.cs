/*
 * Checks the client library's pieces that need no network: the Security helpers for hashing, RSA,
 * random text, two-way coding and hex, RequestBuilder's request envelope, PelrafenSerializer's
 * output format, and how BaseDTO reads a reply without a status code. Each test builds its input
 * in place and compares against fixed expected values. SerializerWritesLocalTimeAsUtc changes the
 * process-wide TZ variable and puts it back afterwards.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ixvatro.client.domain;
using ixvatro.client.domain.common;
using ixvatro.client.domain.model.dto;
using ixvatro.client.domain.service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using SyncServer;
using Xunit;

namespace ixvatro.Tests
{
    public class ClientLibraryTests
    {
        [Fact]
        public void EncryptPasswordIsTheSha256WithoutItsFirstEightDigits()
        {
            // The expected value has 56 hex digits, eight fewer than the 64 a full SHA-256 hex
            // string has, as the test name describes.
            Assert.Equal("6ecff78bbf0cf5b651376eff174f98abee50fcfdc0c4f71f5984e220", Security.EncryptPassword("123456"));
        }

        [Fact]
        public void RsaEncryptIsReadByThePrivateKey()
        {
            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                // EncodePublicKey turns the public modulus and exponent into bytes. Their Base64,
                // between PEM header and footer lines with no newlines, is the key form RSAEncrypt
                // is given here.
                string publicKey = Convert.ToBase64String(CloudServer.EncodePublicKey(rsa.ExportParameters(false)));
                string pem = "-----BEGIN PUBLIC KEY-----" + publicKey + "-----END PUBLIC KEY-----";
                string cipher = Security.RSAEncrypt("密码 pwd", pem);
                // Decrypt with false uses PKCS#1 v1.5 padding, so RSAEncrypt must pad the same way
                // and encode as UTF-8. The Chinese characters check multi-byte text.
                Assert.Equal("密码 pwd", Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(cipher), false)));
                // A two-byte value that is no valid key must raise CryptographicException instead
                // of yielding a cipher.
                Assert.Throws<CryptographicException>(() => Security.RSAEncrypt("x", Convert.ToBase64String(new byte[] { 0x31, 0x00 })));
            }
        }

        [Fact]
        public void RandomCharStringHasTheLengthAndAlphabet()
        {
            // 500 draws make a character outside the 36-symbol alphabet likely to show up. The
            // parameterless overload must give 64 characters.
            string text = Security.RandomCharString(500);
            Assert.Equal(500, text.Length);
            Assert.All(text, c => Assert.Contains(c, "1234567890abcdefghijklmnopqrstuvwxyz"));
            Assert.Equal(64, Security.RandomCharString().Length);
        }

        [Fact]
        public void CodeDecodeTwiceGivesTheTextBack()
        {
            string key = "fk988o00niiavrgaebetnlasa0wf4w3cax09li59j6oyq7qgn0alyi1uafwyru6r";
            // CodeDecode undoes itself: applying it again with the same key restores the text. The
            // first result must differ from the input.
            string coded = new Security().CodeDecode(key, "hello 同步");
            Assert.NotEqual("hello 同步", coded);
            Assert.Equal("hello 同步", new Security().CodeDecode(key, coded));
        }

        [Fact]
        public void HexConversionsRoundTrip()
        {
            // HexToBytes reads dash-separated uppercase pairs. BytesToHex writes them with dashes
            // by default, and without dashes when its second argument is true.
            Assert.Equal(new byte[] { 0x0a, 0xff, 0x10 }, Security.HexToBytes("0A-FF-10"));
            Assert.Equal("0A-FF-10", Security.BytesToHex(new byte[] { 0x0a, 0xff, 0x10 }));
            Assert.Equal("0AFF10", Security.BytesToHex(new byte[] { 0x0a, 0xff, 0x10 }, true));
            Assert.Equal("41ff", Security.ByteStringToHexString("A\u00ff"));
            Assert.Equal("A\u00ff", Security.HexStringToByteString("41ff"));
        }

        [Fact]
        public void CreatePasswordDropsFourCharactersAfterTheTwentyFifth()
        {
            string text = "abcdefghijklmnopqrstuvwxyz0123456789";
            // Of the 36 characters, the first 25 (a to y) are kept, the next four (z, 0, 1, 2) are
            // dropped, and 3 to 9 are kept, which gives 32 characters.
            Assert.Equal("abcdefghijklmnopqrstuvwxy" + "3456789", Security.createPassword(text));
        }

        [Fact]
        public void PostRequestWrapsTheBodyInTheEnvelope()
        {
            // PostRequest puts the given object under data in an envelope that also carries lang
            // and clientTime.
            var request = RequestBuilder.PostRequest("/os/java/sc/files", new { folderId = 5L, mode = "All" });
            Assert.Equal(Method.POST, request.Method);
            var body = request.Parameters.Single(x => x.Type == ParameterType.RequestBody);
            // The body is written on sending, by the serializer that PostRequest sets.
            Assert.IsType<PelrafenSerializer>(request.JsonSerializer);
            // Serializing the body through the request's own serializer shows the JSON that will
            // be sent.
            var json = JObject.Parse(request.JsonSerializer.Serialize(body.Value));
            Assert.Equal("zh", (string)json["lang"]);
            Assert.NotNull(json["clientTime"]);
            Assert.Equal(5L, (long)json["data"]["folderId"]);
            Assert.Equal("All", (string)json["data"]["mode"]);
        }

        [Fact]
        public void BlankResourceIsRefused()
        {
            Assert.Throws<ArgumentNullException>(() => RequestBuilder.GetRequest(" "));
            Assert.Throws<ArgumentNullException>(() => RequestBuilder.PostRequest("", "body"));
        }

        [Fact]
        public void SerializerLeavesOutDefaultsAndNullsAndWritesItsDateFormat()
        {
            var date = new DateTime(2026, 3, 4, 5, 6, 7);
            // Zero, null and false are left out as defaults. The date gets a trailing Z and no
            // fractional seconds.
            string json = new PelrafenSerializer().Serialize(new { zero = 0, none = (string)null, flag = false, name = "a", date });
            Assert.Equal("{\"name\":\"a\",\"date\":\"2026-03-04T05:06:07Z\"}", json);
        }

        /// <summary>
        /// Sets the process's time zone away from UTC for a while; tests run one at a time.
        /// </summary>
        [Fact]
        public void SerializerWritesLocalTimeAsUtc()
        {
            string tz = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Shanghai");
            // ClearCachedData makes TimeZoneInfo read TZ again, so the local zone becomes the one
            // just set.
            TimeZoneInfo.ClearCachedData();
            try
            {
                // In that zone ToLocalTime gives 13:06:07 of Local kind, and the serializer must
                // turn it back into 05:06:07Z.
                var local = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc).ToLocalTime();
                Assert.Equal("{\"date\":\"2026-03-04T05:06:07Z\"}", new PelrafenSerializer().Serialize(new { date = local }));
            }
            finally
            {
                // This restores the earlier value, even null, and clears the cache again so later
                // tests see the original zone.
                Environment.SetEnvironmentVariable("TZ", tz);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void ResponseWithoutStatusCodeReadsAsOK()
        {
            // A reply that has only data and no status code field must still get DomainConst.OK as
            // its StatusCode.
            var dto = JsonConvert.DeserializeObject<BaseDTO<VersionDTO>>("{\"data\":{\"version\":\"2.0\"}}");
            Assert.Equal(DomainConst.OK, dto.StatusCode);
            Assert.Equal("2.0", dto.Data.version);
        }
    }
}
