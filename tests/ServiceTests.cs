/*
 * Drives each PelrafenService call against the CloudServer that TestServer runs in this process,
 * checking results and the error codes the server returns through RestException. A fresh logged-on
 * service comes from TestServer.Logon for each test, and DomainCache.LogonDTO holds the session
 * the tests read. Tests that build entries first make a uniquely named folder under the root, so
 * entries from other tests don't show up in their listings. SessionIsKept changes the shared
 * server's token lifetime and restores it in a finally block. Several asserts pin server behaviour
 * such as listing order, "(1)" name suffixes and block sizes.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using ixvatro.client.domain;
using ixvatro.client.domain.model.dto;
using ixvatro.client.domain.service;
using Xunit;

namespace ixvatro.Tests
{
    /// <summary>
    /// Every job of PelrafenService against the stand-in server.
    /// </summary>
    public class ServiceTests
    {
        private const long Root = -100;
        private const string Type = FileType.PersonalFile;
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test runs on a service of its
        /// own.
        /// </summary>
        private readonly PelrafenService svc = TestServer.Logon();

        private long NewFolder()
        {
            // A GUID in N format, 32 hex digits without dashes, keeps folder names apart across
            // tests and runs on the shared tree.
            return svc.CreateFolder(Root, Guid.NewGuid().ToString("N"), Type).fileId;
        }

        private static string Md5(byte[] bytes)
        {
            // Lowercase hex, the form the server returns in md5 fields and checks uploads against.
            using (var md5 = MD5.Create()) return string.Concat(md5.ComputeHash(bytes).Select(b => b.ToString("x2")));
        }

        [Fact]
        public void LogonAndLogoff()
        {
            // After TestServer.Logon the cached logon result must hold a token (UT) and the
            // account name.
            Assert.False(string.IsNullOrEmpty(DomainCache.LogonDTO.UT));
            Assert.Equal("demouser", DomainCache.LogonDTO.Account);
            // The first Logout ends the session. A second call with the dead token reports
            // errorTokenInvalid in its returned text instead of throwing.
            Assert.Contains("OK", svc.Logout());
            Assert.Contains("errorTokenInvalid", svc.Logout());
            // Failed logons throw RestException, whose Code tells a wrong password from an unknown
            // account.
            var wrong = Assert.Throws<RestException>(() => svc.Logon("demouser", "wrong"));
            Assert.Equal("errorWrongPWD", wrong.Code);
            Assert.Equal("errorWrongAccount", Assert.Throws<RestException>(() => svc.Logon("nobody", "demo123")).Code);
        }

        [Fact]
        public void SessionIsKept()
        {
            Assert.True(svc.UpdateToken());
            int lifetime = TestServer.Server.Settings.TokenLifetimeSeconds;
            try
            {
                // With a one-second lifetime, the token from this Logon has expired after the 1.5
                // s sleep, so UpdateToken returns false.
                TestServer.Server.Settings.TokenLifetimeSeconds = 1;
                svc.Logon("demouser", "demo123");
                string expired = DomainCache.LogonDTO.UT;
                Thread.Sleep(1500);
                Assert.False(svc.UpdateToken());
                // The lifetime is restored before the next call so that the new token obtained
                // there does not expire at once.
                TestServer.Server.Settings.TokenLifetimeSeconds = lifetime;
                // The call still succeeds, and UT changes, so the service got a fresh token on its
                // own after the old one expired.
                Assert.NotNull(svc.GetSubFolder(Root, Type).files);
                Assert.NotEqual(expired, DomainCache.LogonDTO.UT);
            }
            finally
            {
                // This runs even when an assertion fails, so other tests keep the normal lifetime.
                TestServer.Server.Settings.TokenLifetimeSeconds = lifetime;
            }
        }

        [Fact]
        public void VerifyDynamicPassword()
        {
            Assert.True(svc.VerifyDynamicPassword("246810"));
            Assert.False(svc.VerifyDynamicPassword("000000"));
        }

        [Fact]
        public void ServerFacts()
        {
            Assert.Equal("1.0.0", svc.GetVersion());
            Assert.False(string.IsNullOrEmpty(svc.GetUnsupportType()));
            // Single requires exactly one storage node, and its port must be the one
            // TestServer.Address uses.
            var node = svc.GetStorageServer().storageServer.Single();
            Assert.Equal("127.0.0.1:" + node.port, TestServer.Address);
        }

        [Fact]
        public void ListsFoldersAndFiles()
        {
            long folder = NewFolder();
            long sub = svc.CreateFolder(folder, "sub", Type).fileId;
            var file = svc.AddEmptyFile(sub, "e.txt", Type, DateTime.Now);
            for (int i = 0; i < 4; i++) svc.CreateFolder(sub, "f" + i, Type);

            Assert.Equal(new[] { "sub" }, svc.GetSubFolder(folder, Type).files.Select(x => x.name));
            // Under sub, the file created first comes before the four folders, which follow in
            // creation order.
            Assert.Equal(new[] { "e.txt", "f0", "f1", "f2", "f3" }, svc.FetchSubEntity(sub, Type).files.Select(x => x.name));
            // With true, the call walks every folder below folder, here sub and its four children,
            // three per page. The second page starts after the fileId that ends the first, so
            // together they give five names with no overlap. With false only files come back,
            // found here one level down in sub.
            var page1 = svc.FetchAllSubEntity(folder, true, 3, 0, Type);
            var page2 = svc.FetchAllSubEntity(folder, true, 3, page1.Last().fileId, Type);
            Assert.Equal(new[] { "sub", "f0", "f1", "f2", "f3" }, page1.Concat(page2).Select(x => x.name));
            Assert.Equal(new[] { "e.txt" }, svc.FetchAllSubEntity(folder, false, 3, 0, Type).Select(x => x.name));
            var info = svc.GetFileInfo(file.fileId, Type);
            // path is the folder's fullPath plus the names below it joined by '/'. A new file
            // starts at version 1.
            Assert.Equal(MyFolderPath(folder) + "/sub/e.txt", info.path);
            Assert.Equal(1, info.version);
        }

        private string MyFolderPath(long folder)
        {
            return svc.GetFileInfo(folder, Type).fullPath;
        }

        [Fact]
        public void CreatesFolders()
        {
            long folder = NewFolder();
            var a = svc.CreateFolder(folder, "a", Type);
            // By default CreateFolder returns the existing folder of the same name. With the
            // fourth argument false it fails with errorSameFolder, and with the fifth also true it
            // creates "a(1)".
            Assert.Equal(a.fileId, svc.CreateFolder(folder, "a", Type).fileId);
            Assert.Equal("errorSameFolder", Assert.Throws<RestException>(() => svc.CreateFolder(folder, "a", Type, false)).Code);
            Assert.Equal("a(1)", svc.CreateFolder(folder, "a", Type, false, true).name);

            // The by-name call reuses the existing a instead of making a second one.
            var byName = svc.CreateMultiFolderByName(folder, new[] { "a", "b" }.ToList(), Type).files;
            Assert.Equal(new[] { a.fileId }, byName.Where(x => x.name == "a").Select(x => x.fileId));
            // Backslash and doubled slash both split the path and empty pieces are skipped. The
            // list holds every level, including the b already made by the previous call.
            var byPath = svc.CreateMultiFolderByPath(folder, "b\\c//d", Type).files;
            Assert.Equal(new[] { "b", "c", "d" }, byPath.Select(x => x.name));
            Assert.Equal(MyFolderPath(folder) + "/b/c/d", byPath.Last().path);
            // d's parent is c, so the levels nest instead of sitting side by side.
            Assert.Equal(byPath[1].fileId, byPath[2].parentId);
        }

        [Fact]
        public void UploadsFiles()
        {
            long folder = NewFolder();
            Assert.Equal(0, svc.AddEmptyFile(folder, "empty", Type, DateTime.Now).size);

            byte[] small = Encoding.UTF8.GetBytes("small file 小文件");
            // Small files go in one call with their length and MD5. A mismatching MD5 is refused
            // with errorCheckFileMd5.
            var single = svc.UploadSingle("", folder, "s.txt", small.Length, DateTime.Now, Md5(small), small, Type);
            Assert.Equal(Md5(small), single.md5);
            Assert.Equal("s.txt", svc.FetchSubEntity(folder, Type).files.Last().name);
            Assert.Equal("errorCheckFileMd5", Assert.Throws<RestException>(() => svc.UploadSingle("", folder, "x", 1, DateTime.Now, "bad", new byte[1], Type)).Code);
            // With ignoreSame, the same name and content return the existing entry: same id, and
            // version still 1.
            var again = svc.UploadSingle("", folder, "s.txt", small.Length, DateTime.Now, Md5(small), small, Type, ignoreSame: true);
            Assert.Equal(single.fileId, again.fileId);
            Assert.Equal(1, again.version);

            // The server already holds content with this MD5, so UploadCheck creates copy.txt at
            // once without any bytes sent, shown by a nonzero fileId.
            var instant = svc.UploadCheck("", folder, Type, "copy.txt", small.Length, DateTime.Now, Md5(small), "Single");
            Assert.True(instant.fileId > 0);
            Assert.Equal("copy.txt", instant.name);

            var big = new byte[5 * 1024 * 1024];
            new Random(11).NextBytes(big);
            // 5 MiB of seeded random bytes are new to the server, so the Section check returns
            // fileId 0 and an uploadId to send blocks under.
            var check = svc.UploadCheck("", folder, Type, "big.bin", big.Length, DateTime.Now, Md5(big), "Section");
            Assert.Equal(0, check.fileId);
            var first = big.Take(4 * 1024 * 1024).ToArray();
            // Blocks carry offset, length, block MD5 and total size. The first is offset 0, length
            // 4194304, and a wrong MD5 gives errorCheckBlockMd5.
            Assert.Equal("errorCheckBlockMd5", Assert.Throws<RestException>(() => svc.UploadSection(check.uploadId, 0, first.Length, "bad", big.Length, first)).Code);
            Assert.Equal(first.Length, svc.UploadSection(check.uploadId, 0, first.Length, Md5(first), big.Length, first).UploadedSize);
            // QuickCheck with the existing uploadId reports 4194304 bytes received, so sending can
            // resume there with the last 1048576 bytes.
            var resumed = svc.QuickCheck(check.uploadId, folder, Type, "big.bin", big.Length, "none");
            Assert.Equal(check.uploadId, resumed.UploadId);
            Assert.Equal(first.Length, resumed.UploadedSize);
            var rest = big.Skip(first.Length).ToArray();
            svc.UploadSection(check.uploadId, first.Length, rest.Length, Md5(rest), big.Length, rest);
            // The completed file's md5 and size match the whole 5 MiB, and its qmd5 is reused
            // below.
            var done = svc.UploadComplete(check.uploadId, folder, "big.bin", big.Length, DateTime.Now, Md5(big), "", Type);
            Assert.Equal(Md5(big), done.md5);
            Assert.Equal(big.Length, done.size);

            // Another name with the same size and qmd5 is flagged Qmd5Conflict.
            Assert.True(svc.QuickCheck("", folder, Type, "big2.bin", big.Length, done.qmd5).Qmd5Conflict);
            // InsertFile creates an entry from content the server finds by MD5. big.bin is taken,
            // so the suffix goes before the extension. An unknown MD5 gives errorFileNotFound.
            var inserted = svc.InsertFile(folder, "big.bin", "", "", big.Length, Md5(big), done.qmd5);
            Assert.Equal("big(1).bin", inserted.name);
            Assert.Equal("errorFileNotFound", Assert.Throws<RestException>(() => svc.InsertFile(folder, "n", "", "", 3, "nope", "")).Code);
        }

        [Fact]
        public void DownloadsFiles()
        {
            long folder = NewFolder();
            byte[] bytes = Encoding.UTF8.GetBytes("0123456789abcdef");
            var file = svc.UploadSingle("", folder, "d.txt", bytes.Length, DateTime.Now, Md5(bytes), bytes, Type);
            // DownloadCheck returns the MD5, size and URL that the download calls take.
            var check = svc.DownloadCheck(file.fileId, Type);
            Assert.Equal(Md5(bytes), check.MD5);
            Assert.Equal(bytes.Length, check.Size);
            string local = Path.GetTempFileName();
            svc.DownloadFile(check.URL, local);
            Assert.Equal(bytes, File.ReadAllBytes(local));
            File.Delete(local);
            // The arguments are URL, total size, offset and length. Offset 2 with length 3 gives
            // "234". Offset 12 with length 10 runs past the 16-byte end and is cut to the four
            // bytes "cdef".
            Assert.Equal("234", Encoding.UTF8.GetString(svc.DownloadBlock(check.URL, bytes.Length, 2, 3)));
            Assert.Equal("cdef", Encoding.UTF8.GetString(svc.DownloadBlock(check.URL, bytes.Length, 12, 10)));
            Assert.Equal("errorFileNotFound", Assert.Throws<RestException>(() => svc.DownloadCheck(987654, Type)).Code);
        }

        [Fact]
        public void DeletesFilesAndFolders()
        {
            long folder = NewFolder();
            long sub = svc.CreateFolder(folder, "sub", Type).fileId;
            var inner = svc.AddEmptyFile(sub, "inner", Type, DateTime.Now);
            var file = svc.AddEmptyFile(folder, "f", Type, DateTime.Now);
            // DeleteFile reports its outcome as text containing OK.
            Assert.Contains("OK", svc.DeleteFile(file.fileId, file.version, Type));
            svc.DeleteFolder(sub, 1, Type);
            // Deleting sub also removed inner below it, so looking up inner fails.
            Assert.Empty(svc.FetchSubEntity(folder, Type).files);
            Assert.Equal("errorFileNotFound", Assert.Throws<RestException>(() => svc.GetFileInfo(inner.fileId, Type)).Code);
            // Deleting the same file again returns text without OK instead of throwing.
            Assert.DoesNotContain("OK", svc.DeleteFile(file.fileId, file.version, Type));
        }

        [Fact]
        public void UserAndEnterprise()
        {
            Assert.Equal("demouser", svc.GetCurrentUserInfo().UserName);
            Assert.Equal("演示企业", svc.GetEnterpriseInfo().EntName);
        }
    }
}
