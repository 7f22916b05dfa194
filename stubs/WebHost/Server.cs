// Stand-in for the host's web server (continued): the listener loop in the ASP.NET application domain,
// and the worker request that carries one HttpListener request through the ASP.NET runtime. Requests
// are served one at a time; the response is buffered and sent when the runtime ends the request. A
// folder's URL serves its default document (default.aspx), after a redirect that adds the final slash.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
    public class Server : MarshalByRefObject
    {
        public const string DefaultDocument = "default.aspx";

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Run(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                if (!path.EndsWith("/") && File.Exists(Path.Combine(HttpRuntime.AppDomainAppPath, path.TrimStart('/'), DefaultDocument)))
                {
                    context.Response.Redirect(context.Request.Url.AbsolutePath + "/" + context.Request.Url.Query);
                    context.Response.Close();
                    continue;
                }
                var request = new ListenerWorkerRequest(context);
                HttpRuntime.ProcessRequest(request);
                request.Ended.WaitOne();
            }
        }
    }

    public class ListenerWorkerRequest : SimpleWorkerRequest
    {
        private readonly HttpListenerContext context;
        private readonly byte[] body;
        private readonly MemoryStream output = new MemoryStream();

        public ListenerWorkerRequest(HttpListenerContext context)
            : base(Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'), context.Request.Url.Query.TrimStart('?'), TextWriter.Null)
        {
            this.context = context;
            var buffer = new MemoryStream();
            context.Request.InputStream.CopyTo(buffer);
            body = buffer.ToArray();
            Ended = new ManualResetEvent(false);
        }

        public ManualResetEvent Ended { get; private set; }

        public override string GetHttpVerbName()
        {
            return context.Request.HttpMethod;
        }

        public override string GetRawUrl()
        {
            return context.Request.RawUrl;
        }

        public override string GetUriPath()
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            return path.EndsWith("/") && File.Exists(MapPath(path + Server.DefaultDocument)) ? path + Server.DefaultDocument : path;
        }

        public override string GetFilePath()
        {
            return GetUriPath();
        }

        public override string GetPathInfo()
        {
            return string.Empty;
        }

        public override string GetFilePathTranslated()
        {
            return MapPath(GetFilePath());
        }

        public override string GetRemoteAddress()
        {
            return context.Request.RemoteEndPoint.Address.ToString();
        }

        /// <summary>The port that the request came to (in the request's Url).</summary>
        public override int GetLocalPort()
        {
            return context.Request.LocalEndPoint.Port;
        }

        public override string GetKnownRequestHeader(int index)
        {
            return context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return context.Request.Headers[name];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            return context.Request.Headers.AllKeys.Where(k => GetKnownRequestHeaderIndex(k) < 0).Select(k => new[] { k, context.Request.Headers[k] }).ToArray();
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return body;
        }

        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return true;
        }

        public override int GetPreloadedEntityBodyLength()
        {
            return body.Length;
        }

        public override int GetTotalEntityBodyLength()
        {
            return body.Length;
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            context.Response.StatusCode = statusCode;
            context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            if (name == "Content-Type")
                context.Response.ContentType = value;
            else if (name == "Location")
                context.Response.RedirectLocation = value;
            else if (name != "Content-Length" && name != "Transfer-Encoding" && name != "Connection")
                context.Response.AddHeader(name, value);
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            output.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var data = new byte[length < 0 ? file.Length - offset : length];
                int read = file.Read(data, 0, data.Length);
                output.Write(data, 0, read);
            }
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            throw new NotSupportedException("Files are sent by name.");
        }

        public override void FlushResponse(bool finalFlush)
        {
        }

        public override void EndOfRequest()
        {
            context.Response.ContentLength64 = output.Length;
            output.WriteTo(context.Response.OutputStream);
            context.Response.Close();
            Ended.Set();
        }
    }
}
