// Stand-in for the host's script that opens a tab in the content editor: the call that the browser runs.
using System.Web;

namespace Sitecore.Web.UI.Framework.Scripts
{
    public class ShowEditorTab
    {
        public string Command { get; set; }

        public string Header { get; set; }

        public string Icon { get; set; }

        public string Url { get; set; }

        public string Id { get; set; }

        public bool Closeable { get; set; }

        public override string ToString()
        {
            return string.Format("scContent.showEditorTab('{0}', '{1}', '{2}', '{3}', '{4}', {5})", Encode(Command), Encode(Header), Encode(Icon), Encode(Url), Encode(Id), Closeable ? "true" : "false");
        }

        private static string Encode(string value)
        {
            return HttpUtility.JavaScriptStringEncode(value ?? string.Empty);
        }
    }
}
