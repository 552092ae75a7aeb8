/*
 * Static helpers turn passwords into the strings the client sends: SHA256 gives 64 lowercase hex
 * characters, which EncryptPassword and createPassword cut down, and RSAEncrypt encrypts a value
 * under a PEM or bare Base64 public key. Hex helpers convert between byte arrays, char-per-byte
 * strings and hex text. The only instance state is sbox, an RC4 state that Setup builds from a key
 * before the private CodeDecode consumes it.
 */
using System;
using System.Globalization;
using System.Text;
using System.Linq;
using System.Security.Cryptography;

namespace ixvatro.client.domain.common
{
    public class Security
    {
        private static int DefaultLength = 64;
        private static int point = 25;
        private static int offset = 4;
        private int size = 256;
        private byte[] sbox = new byte[256];

        /// <summary>
        /// 加密登录密码
        /// </summary>
        /// <param name="password">原始登录密码</param>
        /// <returns>加密后的登录密码</returns>
        public static string EncryptPassword(string password)
        {
            // Dropping the first 8 of the 64 hex characters leaves the last 56.
            return SHA256(password).Substring(8).ToLower();
        }

        /// <summary>
        /// 使用RSA加密登录密码
        /// </summary>
        /// <param name="password">登录密码，原始或加密均可</param>
        /// <param name="pubKey">RSA公钥，Base64编码后的X.509格式密钥</param>
        /// <returns></returns>
        public static string RSAEncrypt(string password, string pubKey)
        {
            var begin = "-----BEGIN PUBLIC KEY-----";
            var end = "-----END PUBLIC KEY-----";

            // Stripping the PEM header and footer leaves the Base64 body, so a bare Base64 key
            // passes through unchanged.
            var publicKey = pubKey.Replace(begin, "").Replace(end, "").Trim();
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromX509PublicKey(Convert.FromBase64String(publicKey));
            // The UTF-8 bytes are encrypted with PKCS#1 v1.5 padding (the false argument), and the
            // ciphertext is returned as Base64.
            return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(password), false));
        }

        /// <summary>
        /// 随机字符串
        /// </summary>
        /// <param name="length">随机字符串长度</param>
        /// <returns></returns>
        public static string RandomCharString(int length = 64)
        {
            var chars = "1234567890abcdefghijklmnopqrstuvwxyz".ToArray();
            char[] result = new char[length];

            using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[1];
                for (int j = 0; j < result.Length; j++)
                {
                    // Bytes 252 to 255 are redrawn because 252 = 7 × 36, so each of the 36
                    // characters is equally likely; byte 40 gives 40 % 36 = 4, the character '5'.
                    do
                    {
                        random.GetBytes(buffer);
                    } while (buffer[0] >= 252);
                    result[j] = chars[buffer[0] % 36];
                }
            }
            return new string(result);
        }

        /// <summary>
        /// SHA256加密
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string SHA256(string text)
        {
            SHA256 sha = SHA256Managed.Create();
            byte[] bytes_sha256_out = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
            int iCount = bytes_sha256_out.Length;
            StringBuilder strBuilder = new StringBuilder();
            for (int i = 0; i < iCount; i++)
            {
                // Adding 256 forces three hex digits, 0x0A becoming "10a", so dropping the first
                // digit leaves a zero-padded pair and the result is 64 characters.
                int temp = bytes_sha256_out[i] + 256;
                strBuilder.Append(temp.ToString("x").Substring(1));
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Each char is treated as one byte and written as two lowercase hex digits, so "A" becomes
        /// "41".
        /// </summary>
        public static string ByteStringToHexString(string s)
        {
            StringBuilder sb = new StringBuilder(65);
            for (int i = 0; i < s.Length; i++)
            {
                sb.Append(ByteToHexChars(s[i]));
            }
            return sb.ToString();
        }

        private static string ByteToHexChars(int i)
        {
            // The "0" prefix pads 5 to "05", and keeping the last two digits drops any high byte,
            // so 0x1234 gives "34".
            string s = "0" + i.ToString("x");
            return s.Substring(s.Length - 2);
        }

        /// <summary>
        /// Each hex pair becomes one char, so "4142" gives "AB"; an odd-length input throws on the
        /// last Substring.
        /// </summary>
        public static string HexStringToByteString(string s)
        {
            StringBuilder sb = new StringBuilder(65);
            for (int i = 0, l = s.Length; i < l; i += 2)
            {
                sb.Append((char)int.Parse(s.Substring(i, 2), NumberStyles.HexNumber));
            }
            return sb.ToString();
        }

        public static byte[] HexToBytes(string hex)
        {
            string s = hex.Replace("-", string.Empty);
            byte[] buffer = new byte[s.Length / 2];
            int shift = 4;
            int offset = 0;
            foreach (char ch in s)
            {
                // Modulo 32 maps both 'A' (17) and 'a' (49 % 32) to 17, and minus 7 gives 10, so
                // either letter case works.
                int nibble = (ch - '0') % 32;
                if (nibble > 9)
                {
                    nibble -= 7;
                }
                // shift alternates between 4 and 0, so for "1F" the '1' sets 0x10, the 'F' adds
                // 0x0F, and then offset advances.
                buffer[offset] |= (byte)(nibble << shift);
                shift ^= 4;
                if (shift != 0)
                {
                    offset++;
                }
            }
            return buffer;
        }

        public static string BytesToHex(byte[] bytes)
        {
            return BytesToHex(bytes, false);
        }

        public static string BytesToHex(byte[] bytes, bool removeDashes)
        {
            string hex = BitConverter.ToString(bytes);
            if (removeDashes)
            {
                hex = hex.Replace("-", "");
            }
            return hex;
        }

        /// <summary>
        /// Each char is XORed with the next RC4 keystream byte while sbox is permuted in place, so
        /// applying the same key again restores the input.
        /// </summary>
        private string CodeDecode(string plaintext)
        {
            StringBuilder result = new StringBuilder(65);
            int length = plaintext.Length;
            byte t;
            int i = 0;
            int j = 0;

            for (int m = 0; m < length; m++)
            {
                i = (i + 1) & 0xff;
                j = ((j + sbox[i])) & 0xff;
                t = sbox[i];
                sbox[i] = sbox[j];
                sbox[j] = t;
                result.Append((char)(plaintext[m] ^ sbox[(sbox[i] + sbox[j]) & 0xff]));
            }
            return result.ToString();
        }

        /// <summary>
        /// Setup rebuilds sbox from the key on every call, so earlier calls on this instance don't
        /// affect the result.
        /// </summary>
        public string CodeDecode(string key, string plaintext)
        {
            Setup(key);
            return CodeDecode(plaintext);
        }

        /// <summary>
        /// The key schedule starts sbox as the identity 0 to 255 and swaps entries using key chars
        /// cyclically; an empty key throws when key[0] is read.
        /// </summary>
        private void Setup(string key)
        {
            int i, j;
            byte t;
            for (j = 0; j < size; j++)
            {
                sbox[j] = (byte)j;
            }
            i = key.Length;
            int ii = 0;
            int jj = 0;
            int k = 0;
            for (; ii < size; ii++)
            {
                jj = ((jj + sbox[ii]) + key[k]) & 0xff;
                k = (k + 1) % i;
                t = sbox[ii];
                sbox[ii] = sbox[jj];
                sbox[jj] = t;
            }
        }

        /// <summary>
        /// 创建密码
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string createPassword(string text)
        {
            // Drops offset characters starting at index point: a 64-character hash keeps its first
            // 25 and everything from index 29, giving 60; inputs under 29 characters throw.
            return text.Substring(0, point) + text.Substring(point + offset);
        }

        /// <summary>
        /// Chains the helpers on fixed inputs: the spliced hash, userId and randomkey are hashed
        /// into user_token, and the hex form of the spliced hash goes through CodeDecode with
        /// randomkey.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            string randomkey = "fk988o00niiavrgaebetnlasa0wf4w3cax09li59j6oyq7qgn0alyi1uafwyru6r";
            // organizeId
            string userId = "11";
            // 原始密码经过hash后的密码
            string password = createPassword(SHA256("123456"));

            // 经过两次hash加密后的login密码
            string user_token = SHA256(userId + password + randomkey);

            Security security = new Security();

            // 反向计算出username
            string username = security.CodeDecode(randomkey, ByteStringToHexString(password));

            Console.WriteLine(userId);
            Console.WriteLine(username);
            Console.WriteLine(randomkey);
            Console.WriteLine(user_token);
        }
    }
}
