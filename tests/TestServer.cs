using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ixvatro.client.domain;
using ixvatro.client.domain.service;
using SyncServer;
using Xunit;

// The client library keeps its server and logon in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ixvatro.Tests
{
    /// <summary>
    /// One stand-in server for the whole test run, on a free loopback port.
    /// </summary>
    public static class TestServer
    {
        private static CloudServer server;

        public static CloudServer Server
        {
            get
            {
                if (server == null)
                {
                    var listener = new TcpListener(IPAddress.Loopback, 0);
                    listener.Start();
                    int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                    listener.Stop();
                    server = new CloudServer(ServerSettings.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json")), port);
                    server.Start();
                    Address = "127.0.0.1:" + port;
                }
                DomainCache.BaseUrl = "http://" + Address;
                return server;
            }
        }

        public static string Address { get; private set; }

        /// <summary>
        /// Logs the settings' user on and returns the service.
        /// </summary>
        public static PelrafenService Logon()
        {
            var settings = Server.Settings;
            var svc = new PelrafenService();
            svc.Logon(settings.Account, settings.Password);
            return svc;
        }
    }
}
