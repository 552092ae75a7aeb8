using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace ixvatro.client.domain.common
{
    public static class RSAExtensions
    {
        /// <summary>
        /// OID 1.2.840.113549.1.1.1, rsaEncryption, as DER content bytes.
        /// </summary>
        private static readonly byte[] RsaEncryptionOid = { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01 };

        /// <summary>
        /// Imports a DER SubjectPublicKeyInfo of an RSA key:
        /// SEQUENCE { SEQUENCE { OID rsaEncryption, NULL }, BIT STRING { SEQUENCE { INTEGER n, INTEGER e } } }.
        /// </summary>
        public static void FromX509PublicKey(this RSACryptoServiceProvider rsa, byte[] x509Key)
        {
            using (var reader = new BinaryReader(new MemoryStream(x509Key)))
            {
                ReadLength(reader, 0x30);
                byte[] algorithm = reader.ReadBytes(ReadLength(reader, 0x30));
                if (!algorithm.Skip(2).Take(RsaEncryptionOid.Length).SequenceEqual(RsaEncryptionOid))
                {
                    throw new CryptographicException("不是RSA公钥！");
                }
                ReadLength(reader, 0x03);
                reader.ReadByte(); // unused bits of the BIT STRING
                ReadLength(reader, 0x30);
                rsa.ImportParameters(new RSAParameters
                {
                    Modulus = ReadInteger(reader),
                    Exponent = ReadInteger(reader)
                });
            }
        }

        private static int ReadLength(BinaryReader reader, byte tag)
        {
            if (reader.ReadByte() != tag)
            {
                throw new CryptographicException("公钥格式错误！");
            }
            int length = reader.ReadByte();
            if (length > 0x80)
            {
                int count = length & 0x7F;
                length = 0;
                for (int i = 0; i < count; i++)
                {
                    length = (length << 8) | reader.ReadByte();
                }
            }
            return length;
        }

        /// <summary>
        /// An INTEGER's leading zero only keeps it positive; RSAParameters want the bare bytes.
        /// </summary>
        private static byte[] ReadInteger(BinaryReader reader)
        {
            byte[] bytes = reader.ReadBytes(ReadLength(reader, 0x02));
            return bytes[0] == 0 ? bytes.Skip(1).ToArray() : bytes;
        }
    }
}
