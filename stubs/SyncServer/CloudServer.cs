// Stand-in for the product's cloud server, which cannot be had. It keeps one user's folder tree,
// file contents, tokens and upload sessions in memory and answers as {"statusCode", "data"}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyncServer
{
    public class CloudServer : IDisposable
    {
        public const string TokenCookie = "pelrafen_ut";
        public const long PersonalRootId = -100;
        public const long EnterpriseRootId = -200;

        private class Item
        {
            public long Id, ParentId, Version, Size, LastModified;
            public string Name, Type, Md5, Qmd5;
            public bool Folder;
        }

        private class ServerError : Exception
        {
            public readonly string Code;
            public ServerError(string code) : base(code) { Code = code; }
        }

        public ServerSettings Settings { get; }
        private readonly HttpListener listener = new HttpListener();
        private readonly RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);
        private readonly object sync = new object();
        private readonly Dictionary<string, DateTime> tokens = new Dictionary<string, DateTime>();
        private readonly Dictionary<long, Item> items = new Dictionary<long, Item>();
        private readonly Dictionary<string, byte[]> contents = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, MemoryStream> uploads = new Dictionary<string, MemoryStream>();
        private long lastId;

        public CloudServer(ServerSettings settings, int port)
        {
            Settings = settings;
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            items[PersonalRootId] = new Item { Id = PersonalRootId, Name = "个人文件", Type = "onlinedisk", Folder = true, Version = 1 };
            items[EnterpriseRootId] = new Item { Id = EnterpriseRootId, Name = "企业文件", Type = "sharedisk", Folder = true, Version = 1 };
        }

        /// <summary>
        /// Base64 of the DER SubjectPublicKeyInfo of the key made at start.
        /// </summary>
        public string PublicKey => Convert.ToBase64String(EncodePublicKey(rsa.ExportParameters(false)));

        public void Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    var _ = Task.Run(() => Handle(context));
                }
            });
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath.Trim();
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {request.HttpMethod} {request.Url.PathAndQuery}");
            var response = context.Response;
            try
            {
                object data;
                lock (sync)
                {
                    data = Route(request, path);
                }
                if (data is byte[] bytes)
                {
                    response.ContentType = "application/octet-stream";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    Answer(response, "OK", data);
                }
            }
            catch (ServerError e)
            {
                Answer(response, e.Code, null);
            }
            catch (FileNotFoundException)
            {
                response.StatusCode = 404;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Answer(response, "error500", null);
            }
            response.Close();
        }

        private static void Answer(HttpListenerResponse response, string statusCode, object data)
        {
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { statusCode, data }));
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private object Route(HttpListenerRequest request, string path)
        {
            byte[] body = ReadBody(request);
            if (path.StartsWith("/os/java/") || path.StartsWith("/upload/") || path.StartsWith("/quick/")
                || path.StartsWith("/download/") || path == "/os/logout" || path == "/os/prolongtoken")
            {
                CheckToken(request);
            }
            if (request.HttpMethod == "GET")
            {
                switch (path)
                {
                    case "/version": return new { version = "1.0.0" };
                    case "/getocid": return new { ocid = Guid.NewGuid().ToString("N") };
                    case "/getpublickey": return new { publicKey = PublicKey };
                    case "/unsupporttype": return new { unsupportType = ".tmp,.cache" };
                    case "/getstorageserver": return new { storageServer = new[] { new { host = request.Url.Host, port = request.Url.Port } } };
                    case "/os/java/sc/folders":
                        return new { files = Children(FindFolder(long.Parse(request.QueryString["fileid"]))).Where(x => x.Folder).Select(ToJson) };
                    case "/os/java/sc/file": return ToJson(Find(long.Parse(request.QueryString["fileid"])));
                    case "/os/java/sc/user/current":
                        return new { userId = 1, entId = 1, userName = Settings.Account, realName = Settings.UserName, userType = 1, diskEnabled = true };
                }
                if (path.StartsWith("/download/file/"))
                {
                    return Download(Find(long.Parse(path.Substring("/download/file/".Length))), request.Headers["Range"]);
                }
                return StaticFile(path);
            }
            if (path == "/upload/single2" || path == "/upload/section2")
            {
                return Upload(request.Headers, body, path == "/upload/single2");
            }
            JObject data = body.Length == 0 ? new JObject() : JObject.Parse(Encoding.UTF8.GetString(body))["data"] as JObject ?? new JObject();
            switch (path)
            {
                case "/os/login": return Login(data);
                case "/os/logout": tokens.Remove(request.Cookies[TokenCookie].Value); return null;
                case "/os/prolongtoken":
                    if (Decrypt(data, "password") != Sha256(Settings.Password).Substring(8) || Decrypt(data, "ldapPassword") != Settings.Password)
                    {
                        throw new ServerError("errorWrongPWD");
                    }
                    tokens[request.Cookies[TokenCookie].Value] = DateTime.Now.AddSeconds(Settings.TokenLifetimeSeconds);
                    return null;
                case "/os/verifydynamicpwd":
                    if (Decrypt(data, "token") != Settings.DynamicPassword) throw new ServerError("errorDynamicPwd");
                    return null;
                case "/os/java/sc/files": return new { files = Children(FindFolder(Get<long>(data, "folderId"))).Select(ToJson) };
                case "/os/java/sc/subfiles":
                    bool folder = Get<bool>(data, "folder");
                    long start = Get<long>(data, "startFileId");
                    return Descendants(FindFolder(Get<long>(data, "folderId"))).Where(x => x.Folder == folder && x.Id > start)
                        .OrderBy(x => x.Id).Take(Get<int>(data, "max")).Select(ToJson);
                case "/os/java/sc/folders":
                    return ToJson(CreateFolder(FindFolder(long.Parse(Get<string>(data, "parentId"))), Get<string>(data, "name"), data));
                case "/os/java/sc/create/folder/name":
                    var parent = FindFolder(long.Parse(Get<string>(data, "parentId")));
                    return new { files = Get<List<string>>(data, "folderNames").Select(name => ToJson(CreateFolder(parent, name, data))) };
                case "/os/java/sc/create/folder/path": return new { files = CreatePaths(data).Select(ToJson) };
                case "/os/java/sc/remove/files":
                    foreach (var file in data["files"] ?? new JArray())
                    {
                        var item = Find((long)file["fileId"]);
                        foreach (var child in Descendants(item).ToList()) items.Remove(child.Id);
                        items.Remove(item.Id);
                    }
                    return null;
                case "/os/java/sc/insert/file":
                    var fast = data["fast"] as JObject ?? new JObject();
                    string fastMd5 = Get<string>(fast, "md5");
                    if (fastMd5 == null || !contents.TryGetValue(fastMd5, out byte[] stored) || stored.Length != Get<long>(fast, "size"))
                    {
                        throw new ServerError("errorFileNotFound");
                    }
                    return ToJson(AddFile(data, stored));
                case "/os/java/sc/entinfo": return new { entId = 1, entName = Settings.Enterprise, logo = "", txtLogo = true };
                case "/upload/newemptyfile": return ToJson(AddFile(data, new byte[0]));
                case "/upload/check":
                    string md5 = Get<string>(data, "md5");
                    if (md5 != null && contents.TryGetValue(md5, out byte[] known) && known.Length == Get<long>(data, "size"))
                    {
                        return ToJson(AddFile(data, known));
                    }
                    return Session(Get<string>(data, "uploadId"));
                case "/quick/check":
                    long size = Get<long>(data, "size");
                    string qmd5 = Get<string>(data, "qmd5");
                    if (items.Values.Any(x => !x.Folder && x.Size == size && x.Qmd5 == qmd5))
                    {
                        return new { qmd5Conflict = true };
                    }
                    return Session(Get<string>(data, "uploadId"));
                case "/upload/complete":
                    string uploadId = Get<string>(data, "uploadId") ?? "";
                    if (!uploads.TryGetValue(uploadId, out MemoryStream session)) throw new ServerError("errorFileNotFound");
                    byte[] uploaded = session.ToArray();
                    if (Md5(uploaded) != Get<string>(data, "md5")) throw new ServerError("errorCheckFileMd5");
                    uploads.Remove(uploadId);
                    return ToJson(AddFile(data, uploaded));
                case "/download/check":
                    var download = Find(Get<long>(data, "fileId"));
                    if (download.Folder) throw new ServerError("errorFileNotFound");
                    return new { url = "/download/file/" + download.Id, name = download.Name, md5 = download.Md5, size = download.Size };
            }
            throw new FileNotFoundException(path);
        }

        private static byte[] ReadBody(HttpListenerRequest request)
        {
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static T Get<T>(JObject data, string name)
        {
            var token = data[name];
            return token == null || token.Type == JTokenType.Null ? default(T) : token.ToObject<T>();
        }

        #region user and token

        private void CheckToken(HttpListenerRequest request)
        {
            var cookie = request.Cookies[TokenCookie];
            if (cookie == null || !tokens.TryGetValue(cookie.Value, out DateTime expiry))
            {
                throw new ServerError("errorTokenInvalid");
            }
            if (expiry < DateTime.Now)
            {
                throw new ServerError("errorTokenExpired");
            }
        }

        private object Login(JObject data)
        {
            if (Get<string>(data, "account") != Settings.Account) throw new ServerError("errorWrongAccount");
            if (Decrypt(data, "password") != Settings.Password) throw new ServerError("errorWrongPWD");
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = DateTime.Now.AddSeconds(Settings.TokenLifetimeSeconds);
            return new { ut = token, userId = "1", entId = "1", account = Settings.Account, areaId = "0", areaName = "", userType = 1 };
        }


        private string Decrypt(JObject data, string name)
        {
            try
            {
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(Get<string>(data, name) ?? ""), false));
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// SEQUENCE { SEQUENCE { OID rsaEncryption, NULL }, BIT STRING { SEQUENCE { INTEGER n, INTEGER e } } }
        /// </summary>
        public static byte[] EncodePublicKey(RSAParameters key)
        {
            byte[] rsaKey = Der(0x30, Der(0x02, Integer(key.Modulus)).Concat(Der(0x02, Integer(key.Exponent))).ToArray());
            byte[] algorithm = Der(0x30, new byte[] { 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00 });
            return Der(0x30, algorithm.Concat(Der(0x03, new byte[] { 0 }.Concat(rsaKey).ToArray())).ToArray());
        }

        private static byte[] Integer(byte[] value)
        {
            return value[0] >= 0x80 ? new byte[] { 0 }.Concat(value).ToArray() : value;
        }

        private static byte[] Der(byte tag, byte[] content)
        {
            var length = new List<byte>();
            for (int n = content.Length; n > 0; n >>= 8) length.Insert(0, (byte)n);
            var head = content.Length < 0x80 ? new[] { tag, (byte)content.Length } : new[] { tag, (byte)(0x80 | length.Count) }.Concat(length);
            return head.Concat(content).ToArray();
        }

        #endregion

        #region tree

        private Item Find(long id)
        {
            if (!items.TryGetValue(id, out Item item)) throw new ServerError("errorFileNotFound");
            return item;
        }

        private Item FindFolder(long id)
        {
            var item = Find(id);
            if (!item.Folder) throw new ServerError("errorFileNotFound");
            return item;
        }

        private IEnumerable<Item> Children(Item folder)
        {
            return items.Values.Where(x => x.ParentId == folder.Id && x.Id != folder.Id && x.Id > 0).OrderBy(x => x.Id);
        }

        private IEnumerable<Item> Descendants(Item folder)
        {
            foreach (var child in Children(folder).ToList())
            {
                yield return child;
                if (child.Folder)
                {
                    foreach (var grandChild in Descendants(child)) yield return grandChild;
                }
            }
        }

        private string FullPath(Item item)
        {
            return item.Id < 0 ? "/" + item.Name : FullPath(items[item.ParentId]) + "/" + item.Name;
        }

        private object ToJson(Item item)
        {
            string path = FullPath(item);
            return new
            {
                fileId = item.Id, parentId = item.ParentId, name = item.Name, folder = item.Folder, type = item.Type,
                size = item.Size, md5 = item.Md5, qmd5 = item.Qmd5, version = item.Version, lastModified = item.LastModified,
                path, fullPath = path, userId = 1, entId = 1
            };
        }

        private string FreeName(Item folder, string name)
        {
            string stem = Path.GetFileNameWithoutExtension(name), extension = Path.GetExtension(name);
            for (int i = 1; ; i++)
            {
                string candidate = $"{stem}({i}){extension}";
                if (!Children(folder).Any(x => x.Name == candidate)) return candidate;
            }
        }

        private Item CreateFolder(Item parent, string name, JObject options)
        {
            var existing = Children(parent).FirstOrDefault(x => x.Name == name);
            if (existing != null)
            {
                if (existing.Folder && Get<bool>(options, "ignoreSame")) return existing;
                if (!Get<bool>(options, "autoRename")) throw new ServerError("errorSameFolder");
                name = FreeName(parent, name);
            }
            var folder = new Item { Id = ++lastId, ParentId = parent.Id, Name = name, Type = parent.Type, Folder = true, Version = 1, LastModified = Now() };
            items[folder.Id] = folder;
            return folder;
        }

        private IEnumerable<Item> CreatePaths(JObject data)
        {
            var parent = FindFolder(long.Parse(Get<string>(data, "parentId")));
            var created = new List<Item>();
            foreach (string path in Get<List<string>>(data, "paths") ?? new List<string>())
            {
                var folder = parent;
                foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    folder = CreateFolder(folder, name, data);
                    if (!created.Contains(folder)) created.Add(folder);
                }
            }
            return created;
        }

        /// <summary>
        /// A name already in the folder takes the new content as its next version; ignoreSame keeps
        /// an identical file as it is; autoRename picks a free name instead.
        /// </summary>
        private Item AddFile(JObject data, byte[] content)
        {
            var folder = FindFolder(Get<long>(data, "folderId"));
            string name = Get<string>(data, "name");
            string md5 = Md5(content);
            long lastModified = data["lastModified"] == null ? Now() : ToMillis(Get<DateTime>(data, "lastModified"));
            contents[md5] = content;
            var file = Children(folder).FirstOrDefault(x => x.Name == name);
            if (file != null && Get<bool>(data, "ignoreSame") && file.Md5 == md5 && file.Size == content.Length)
            {
                return file;
            }
            if (file != null && (file.Folder || Get<bool>(data, "autoRename")))
            {
                if (!Get<bool>(data, "autoRename")) throw new ServerError("errorSameFile");
                name = FreeName(folder, name);
                file = null;
            }
            if (file == null)
            {
                file = new Item { Id = ++lastId, ParentId = folder.Id, Name = name, Type = folder.Type };
                items[file.Id] = file;
            }
            file.Version++;
            file.Size = content.Length;
            file.Md5 = md5;
            file.Qmd5 = Qmd5(content);
            file.LastModified = lastModified;
            return file;
        }

        #endregion

        #region transfer

        private object Session(string uploadId)
        {
            if (string.IsNullOrEmpty(uploadId) || !uploads.ContainsKey(uploadId))
            {
                uploadId = Guid.NewGuid().ToString("N");
                uploads[uploadId] = new MemoryStream();
            }
            return new { uploadId, uploadedSize = uploads[uploadId].Length };
        }

        /// <summary>
        /// /upload/single2 and /upload/section2 carry their fields in X-Pelrafen-* headers and the
        /// bytes as the body.
        /// </summary>
        private object Upload(System.Collections.Specialized.NameValueCollection headers, byte[] body, bool single)
        {
            if (single)
            {
                if (Md5(body) != headers["X-Pelrafen-Md5"]) throw new ServerError("errorCheckFileMd5");
                var data = new JObject
                {
                    ["folderId"] = long.Parse(headers["X-Pelrafen-FolderId"]),
                    ["name"] = Encoding.UTF8.GetString(Convert.FromBase64String(headers["X-Pelrafen-Name"])),
                    ["lastModified"] = headers["X-Pelrafen-LastModified"],
                    ["ignoreSame"] = bool.Parse(headers["X-Pelrafen-IgnoreSame"] ?? "false"),
                    ["autoRename"] = bool.Parse(headers["X-Pelrafen-AutoRename"] ?? "false")
                };
                string uploadId = headers["X-Pelrafen-UploadId"];
                if (!string.IsNullOrEmpty(uploadId)) uploads.Remove(uploadId);
                return ToJson(AddFile(data, body));
            }
            if (!uploads.TryGetValue(headers["X-Pelrafen-UploadId"] ?? "", out MemoryStream session)) throw new ServerError("errorFileNotFound");
            if (Md5(body) != headers["X-Pelrafen-BlockMd5"]) throw new ServerError("errorCheckBlockMd5");
            session.Position = long.Parse(headers["X-Pelrafen-StartPosition"]);
            session.Write(body, 0, body.Length);
            return new { uploadId = headers["X-Pelrafen-UploadId"], uploadedSize = session.Position };
        }

        /// <summary>
        /// "Range: bytes=a-b" gives the bytes a to b, b included and clamped to the end.
        /// </summary>
        private byte[] Download(Item file, string range)
        {
            byte[] content = contents[file.Md5];
            if (string.IsNullOrEmpty(range) || !range.StartsWith("bytes="))
            {
                return content;
            }
            string[] bounds = range.Substring(6).Split('-');
            long from = long.Parse(bounds[0]);
            long to = bounds[1].Length == 0 ? content.Length - 1 : Math.Min(long.Parse(bounds[1]), content.Length - 1);
            var part = new byte[Math.Max(0, to - from + 1)];
            Array.Copy(content, from, part, 0, part.Length);
            return part;
        }

        private byte[] StaticFile(string path)
        {
            string file = Path.Combine(Settings.StaticFolder, Uri.UnescapeDataString(path).TrimStart('/'));
            if (!File.Exists(file)) throw new FileNotFoundException(path);
            return File.ReadAllBytes(file);
        }

        #endregion

        #region hashes and times

        public static string Md5(byte[] bytes)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(bytes).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// MD5 of the first MiB, the MiB from the middle and the last MiB; of the whole file up to
        /// 3 MiB.
        /// </summary>
        public static string Qmd5(byte[] bytes)
        {
            const int mb = 1024 * 1024;
            if (bytes.Length <= 3 * mb) return Md5(bytes);
            var sample = new byte[3 * mb];
            Array.Copy(bytes, 0, sample, 0, mb);
            Array.Copy(bytes, bytes.Length / 2, sample, mb, mb);
            Array.Copy(bytes, bytes.Length - mb, sample, 2 * mb, mb);
            return Md5(sample);
        }

        private static string Sha256(string text)
        {
            using (var sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        private static long ToMillis(DateTime time)
        {
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        private static long Now()
        {
            return ToMillis(DateTime.Now);
        }

        #endregion
    }
}
