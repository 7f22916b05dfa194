// Stand-in for the host's client pipeline arguments: parameters, and the browser's answer (Result) to
// what a processor sent before it called WaitForPostBack (ClientPage runs the pipeline).
using System.Collections.Specialized;
using Sitecore.Pipelines;

namespace Sitecore.Web.UI.Sheer
{
    public class ClientPipelineArgs : PipelineArgs
    {
        public ClientPipelineArgs() : this(new NameValueCollection())
        {
        }

        public ClientPipelineArgs(NameValueCollection parameters)
        {
            Parameters = parameters;
        }

        public NameValueCollection Parameters { get; private set; }

        public bool IsPostBack { get; set; }

        public string Result { get; set; }

        public bool HasResult
        {
            get { return !string.IsNullOrEmpty(Result) && Result != "null" && Result != "undefined"; }
        }

        internal bool Suspended { get; set; }

        public void WaitForPostBack()
        {
            Suspended = true;
        }
    }
}
