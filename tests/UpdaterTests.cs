/*
 * Drives the updater against the shared test server. Each test gets a temp folder set as the
 * current directory, with a shell script as the main program that writes a "started" file when
 * run. OfferUpdate publishes a manifest and a random package under the server's static folder.
 * Tests then either call Program's private Startup in-process through reflection, or run
 * synclient.exe under mono and answer a window with xdotool. Results are read from the saved
 * config, any Upgrade-*.zip files, and whether the main program left its mark.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using ixvatro.autoupdate;
using ixvatro.autoupdate.ui;
using Xunit;

namespace ixvatro.Tests
{
    /// <summary>
    /// The updater's windows as its Program starts them, against the stand-in server.
    /// </summary>
    public class UpdaterTests : IDisposable
    {
        private const string Manifest = "/updates/test/AssemblyList.json";
        private readonly string dir = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so Dispose can put back the working directory the constructor changes.
        /// </summary>
        private readonly string startDir = Environment.CurrentDirectory;

        public UpdaterTests()
        {
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            // The main program stands for the sync client: it only leaves a mark that it ran.
            File.WriteAllText(Path.Combine(dir, "main.sh"), "#!/bin/sh\necho started > \"$PWD/started\"\n");
            // The script has to be executable for the updater to launch it.
            Process.Start("chmod", "+x " + Path.Combine(dir, "main.sh")).WaitForExit();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = startDir;
            Directory.Delete(dir, true);
        }

        private static ConfigEntity Config(string serverName)
        {
            return new ConfigEntity { ServerName = serverName, MainApp = "main.sh", UpdateUri = Manifest };
        }

        private static byte[] OfferUpdate(string version, string download = "package.zip")
        {
            string folder = Path.Combine(TestServer.Server.Settings.StaticFolder, "updates", "test");
            Directory.CreateDirectory(folder);
            var package = new byte[300 * 1024];
            new Random(7).NextBytes(package);
            File.WriteAllBytes(Path.Combine(folder, "package.zip"), package);
            string checksum = string.Concat(MD5.Create().ComputeHash(package).Select(b => b.ToString("x2")));
            // Only the DownloadURL changes with download; package.zip is always written, so
            // "missing.zip" points at a file that does not exist.
            File.WriteAllText(Path.Combine(folder, "AssemblyList.json"),
                $"{{\"Version\":\"{version}\",\"Size\":{package.Length},\"Checksum\":\"{checksum}\",\"DownloadURL\":\"/updates/test/{download}\"}}");
            return package;
        }

        /// <summary>
        /// Runs synclient.exe in the test folder; its version is the one the manifest is compared with.
        /// </summary>
        private void RunUpdater(string answer = null)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "synclient.exe");
            // The working directory is the test folder, so the updater finds its config and the
            // main program there.
            var process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { WorkingDirectory = dir, UseShellExecute = false });
            if (answer != null)
            {
                // A window that the updater shows, answered with xdotool as a user would.
                var user = Process.Start(new ProcessStartInfo("xdotool", answer) { UseShellExecute = false });
                bool answered = user.WaitForExit(30000);
                // xdotool gets 30 s to find and answer the window and is killed if it does not,
                // before the assertion fails.
                if (!answered) user.Kill();
                Assert.True(answered, "no window to answer: " + answer);
            }
            Assert.True(process.WaitForExit(60000), "the updater did not close");
        }

        private bool MainAppStarted()
        {
            // Polls up to 50 times at 100 ms, about 5 s, because the main program starts in its
            // own process.
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "started")); i++) Thread.Sleep(100);
            return File.Exists(Path.Combine(dir, "started"));
        }

        [Fact]
        public void SetupSavesAReachableServerAndLaunches()
        {
            OfferUpdate("0.1");
            var program = typeof(FormSetupIP).Assembly.GetType("ixvatro.autoupdate.Program");
            // An empty server name is the case in which Startup shows FormSetupIP.
            program.GetField("AppConfig").SetValue(null, Config(""));
            EventHandler fill = null;
            // Waits until a FormSetupIP is visible, then removes itself so it fills the form only
            // once; the address is padded with spaces and the assertion shows the saved name is
            // trimmed.
            fill = (sender, e) =>
            {
                var form = Application.OpenForms.OfType<FormSetupIP>().FirstOrDefault(x => x.Visible);
                if (form == null) return;
                Application.Idle -= fill;
                form.Controls.Find("textServerName", false)[0].Text = " " + TestServer.Address + " ";
                ((Button)form.Controls.Find("buttonOK", false)[0]).PerformClick();
            };
            Application.Idle += fill;
            // Startup is private and static, so it is reached through reflection; it runs the form
            // on the test thread.
            program.GetMethod("Startup", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            var saved = ConfigEntity.Load();
            Assert.Equal(TestServer.Address, saved.ServerName);
            Assert.Contains("\"EnabledHttps\": false", File.ReadAllText(ConfigEntity.ConfigFile));
            Assert.True(MainAppStarted());
        }

        [Fact]
        public void NewerVersionIsDownloaded()
        {
            byte[] package = OfferUpdate("9.0.0.0");
            // The main program still runs, a copy of sleep under MainApp's name: it is ended first.
            string main = Path.Combine(dir, "main-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            File.Copy("/bin/sleep", main);
            var running = Process.Start(main, "60");
            var config = Config(TestServer.Address);
            // MainApp is the copy's name plus ".exe"; the assertion below expects the updater to
            // end the running process under that name.
            config.MainApp = Path.GetFileName(main) + ".exe";
            config.Save();
            RunUpdater();
            Assert.True(running.WaitForExit(5000), "the main program was not ended");
            // Exactly one download is expected, and its bytes must equal the offered package.
            string download = Directory.GetFiles(dir, "Upgrade-*.zip").Single();
            Assert.Equal(package, File.ReadAllBytes(download));
            Assert.False(MainAppStarted());
        }

        [Fact]
        public void FailedDownloadIsReported()
        {
            OfferUpdate("9.0.0.0", "missing.zip");
            Config(TestServer.Address).Save();
            // The error box's OK button; nothing else the updater shows has one.
            RunUpdater("search --sync --name ^OK$ mousemove --window %1 5 5 click 1");
            // After the error box is answered, the updater exits without starting the main
            // program.
            Assert.False(MainAppStarted());
        }

        [Fact]
        public void WithoutNewerVersionNothingIsDownloaded()
        {
            OfferUpdate("1.0.0.0");
            Config(TestServer.Address).Save();
            RunUpdater();
            Assert.True(MainAppStarted());
            Assert.Empty(Directory.GetFiles(dir, "Upgrade-*"));
        }

        [Fact]
        public void UpdateWindowWithoutNewerVersionCloses()
        {
            OfferUpdate("0.0.0.1");
            typeof(FormSetupIP).Assembly.GetType("ixvatro.autoupdate.Program").GetField("AppConfig").SetValue(null, Config(TestServer.Address));
            // Application.Run returns only once the form closes, so finishing at all shows the
            // window closes by itself.
            Application.Run(new FormAutoUpdate());
            Assert.Empty(Directory.GetFiles(dir, "Upgrade-*"));
        }

        [Fact]
        public void ConfigTemplateSavesAndLoads()
        {
            // The template's defaults are checked, then a changed config must survive a Save and
            // Load with identical JSON.
            ConfigEntity.GenerateTempl();
            var config = ConfigEntity.Load();
            Assert.Equal("syncclient.exe", config.MainApp);
            Assert.Equal(4194304, config.UploadBuffer);
            config.ServerName = "127.0.0.1:9";
            config.EnabledHttps = true;
            config.Save();
            Assert.Equal(config.ToJson(), ConfigEntity.Load().ToJson());
        }
    }
}
