using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using OoyalaApi;
using Sitecore.Ooyala.Provider.Logic;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The replacement video API (stubs/OoyalaApi) on a free loopback port, seeded with its sample data
    /// (stubs/OoyalaApi/seed.json). The Ooyala.APIBaseUrl setting of the WebRoot copy is pointed at it
    /// before Sitecore.Ooyala.Provider first reads it, so every test that calls the service shares it: they belong to the
    /// "Ooyala API" collection.
    /// </summary>
    public sealed class OoyalaServer : IDisposable
    {
        public const string Key = "test-key";
        public const string Secret = "test-secret";

        private readonly ApiServer server;

        public OoyalaServer()
        {
            WebRoot.Use();
            // Bodies go out with their headers: waiting for "100 Continue" costs Mono's client about 35 ms a request.
            ServicePointManager.Expect100Continue = false;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string config = Path.Combine(Environment.GetEnvironmentVariable("SITECORE_WEBROOT"), "App_Config", "Include", "Sitecore.Ooyala.config");
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), @"http://127\.0\.0\.1:\d+", "http://127.0.0.1:" + port));
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(OoyalaServer).Assembly.Location));
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "OoyalaApi", "seed.json")))
                dir = dir.Parent;
            server = new ApiServer(port, Key, Secret, Path.Combine(dir.FullName, "stubs", "OoyalaApi", "seed.json"));
            server.Start();
        }

        public Account Account
        {
            get { return new Account(Key, Secret); }
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    [CollectionDefinition("Ooyala API")]
    public class OoyalaApiCollection : ICollectionFixture<OoyalaServer>
    {
    }
}
