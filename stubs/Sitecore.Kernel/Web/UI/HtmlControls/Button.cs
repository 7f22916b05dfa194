// Stand-in for the host's Sheer button (its click comes to the server as a message) and frame (a page
// shown inside the editor).
using System.Web;
using System.Web.UI;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Web.UI.HtmlControls
{
    public class Button : Control
    {
        public string Header { get; set; }

        public int Width { get; set; }

        /// <summary>A click on the button: the message that the browser sends.</summary>
        protected virtual void DoClick(Message message)
        {
        }

        protected override void Render(HtmlTextWriter output)
        {
            output.Write("<button" + GetControlAttributes() + (Width > 0 ? " width=\"" + Width + "\"" : string.Empty) + ">" + HttpUtility.HtmlEncode(Header) + "</button>");
        }
    }

    public class Frame : Control
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public string SourceUri { get; set; }

        protected override void Render(HtmlTextWriter output)
        {
            output.Write("<iframe" + GetControlAttributes() + " width=\"" + Width + "\" height=\"" + Height + "\" src=\"" + HttpUtility.HtmlAttributeEncode(SourceUri) + "\"></iframe>");
        }
    }
}
