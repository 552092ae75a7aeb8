using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace ixvatro.client.winform.component
{
    /// <summary>
    /// MD5 in lowercase hex, whole or block by block, and the quick MD5 (QMD5) of large files.
    /// </summary>
    public class MD5Util
    {
        private const int OneMB = 1024 * 1024;
        private readonly MD5 md5 = MD5.Create();

        public static MD5Util Create()
        {
            return new MD5Util();
        }

        public void TransformBlock(byte[] bytes)
        {
            md5.TransformBlock(bytes, 0, bytes.Length, null, 0);
        }

        public string TransformFinal()
        {
            md5.TransformFinalBlock(new byte[0], 0, 0);
            return ToHex(md5.Hash);
        }

        public static string ComputeMD5(byte[] bytes)
        {
            using (var md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(bytes));
            }
        }

        public static string ComputeMD5(FileInfo file)
        {
            using (var md5 = MD5.Create())
            using (var stream = file.OpenRead())
            {
                return ToHex(md5.ComputeHash(stream));
            }
        }

        public static string ComputeQMD5(FileInfo file)
        {
            return ComputeQMD5(file.FullName);
        }

        /// <summary>
        /// The MD5 of the first MiB, the MiB from the middle (size / 2) and the last MiB, in that
        /// order; for a file of 3 MiB or less, the MD5 of the whole file.
        /// </summary>
        public static string ComputeQMD5(string path)
        {
            var file = new FileInfo(path);
            if (file.Length <= 3 * OneMB)
            {
                return ComputeMD5(file);
            }
            var util = Create();
            using (var stream = file.OpenRead())
            {
                foreach (long offset in new[] { 0, file.Length / 2, file.Length - OneMB })
                {
                    var buffer = new byte[OneMB];
                    stream.Seek(offset, SeekOrigin.Begin);
                    for (int read = 0; read < OneMB;)
                    {
                        read += stream.Read(buffer, read, OneMB - read);
                    }
                    util.TransformBlock(buffer);
                }
            }
            return util.TransformFinal();
        }

        private static string ToHex(byte[] hash)
        {
            return string.Concat(hash.Select(b => b.ToString("x2")));
        }
    }
}
