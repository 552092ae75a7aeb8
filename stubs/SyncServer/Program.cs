// Stand-in for the product's cloud server, which cannot be had: a small HTTP server on
// 127.0.0.1 that answers the client library's REST calls from a tree it keeps in memory.
using System;
using System.IO;
using System.Threading;

namespace SyncServer
{
    public static class Program
    {
        /// <summary>
        /// SyncServer.exe [port]: 8080 by default; settings.json beside the program.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            var settings = ServerSettings.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json"));
            using (var server = new CloudServer(settings, port))
            {
                server.Start();
                Console.WriteLine($"SyncServer listening on http://127.0.0.1:{port}/ (Ctrl+C stops it)");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
