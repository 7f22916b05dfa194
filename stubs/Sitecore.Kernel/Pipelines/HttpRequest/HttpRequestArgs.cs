// Stand-in for the host's request pipeline (httpRequestBegin): its processors resolve the context of a
// request (Sitecore.Web.HttpModule sets the site and user and runs it). The stand-in's base
// configuration holds the default processor, ItemResolver.
using System;
using System.Web;
using Sitecore.Data.Items;
using Sitecore.Pipelines;

namespace Sitecore.Pipelines.HttpRequest
{
    public class HttpRequestArgs : PipelineArgs
    {
        public HttpRequestArgs(string rawUrl)
        {
            Url = new RequestUrl(rawUrl);
        }

        public RequestUrl Url { get; private set; }
    }

    /// <summary>The parts of a request's URL: FilePath is the decoded path; ItemPath is the same without
    /// the .aspx extension and the closing slash ("" for the site's root).</summary>
    public class RequestUrl
    {
        public RequestUrl(string rawUrl)
        {
            int query = rawUrl.IndexOf('?');
            FilePath = HttpUtility.UrlDecode(query < 0 ? rawUrl : rawUrl.Substring(0, query));
            string itemPath = FilePath.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase) ? FilePath.Substring(0, FilePath.Length - 5) : FilePath;
            ItemPath = itemPath.TrimEnd('/');
        }

        public string FilePath { get; private set; }

        public string ItemPath { get; private set; }
    }

    public abstract class HttpRequestProcessor
    {
        public abstract void Process(HttpRequestArgs args);
    }

    /// <summary>The item at the request's path under the site's home item, in the context database.</summary>
    public class ItemResolver : HttpRequestProcessor
    {
        public override void Process(HttpRequestArgs args)
        {
            if (Context.Item != null || Context.Database == null || Context.Site == null)
                return;
            string path = Context.Site.StartPath + args.Url.ItemPath.Substring(Math.Min(args.Url.ItemPath.Length, Context.Site.VirtualFolder.TrimEnd('/').Length));
            Context.Item = Context.Database.GetItem(path);
        }
    }
}
