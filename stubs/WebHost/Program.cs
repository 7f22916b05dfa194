// Stand-in for the host's web server. It serves the web root that holds it (Website/bin/WebHost.exe)
// on 127.0.0.1: an HttpListener takes each request and hands it to Mono's own ASP.NET runtime, in the
// application domain that System.Web.Hosting.ApplicationHost makes for the web root. The web root's
// web.config registers the host stand-in's HTTP module (Sitecore.Web.HttpModule).
using System;
using System.IO;
using System.Web.Hosting;

namespace WebHost
{
    public static class Program
    {
        public const int DefaultPort = 8080;

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            if (args.Length == 2 && args[0] == "--port" && int.TryParse(args[1], out port))
                return Serve(port);
            if (args.Length == 0)
                return Serve(port);
            Console.Error.WriteLine("usage: WebHost.exe [--port N]   (default " + DefaultPort + ")");
            return 2;
        }

        private static int Serve(int port)
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            var server = (Server)ApplicationHost.CreateApplicationHost(typeof(Server), "/", root);
            Console.WriteLine("Serving {0} on http://127.0.0.1:{1}/", root, port);
            server.Run(port);
            return 0;
        }
    }
}
