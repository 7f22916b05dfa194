// Stand-in for the host's Sheer controls that hold or show text: a block of markup (Border), a text
// (Literal), a caption (Label) and a list to pick from (Listbox). Markup set during a client event goes
// to the browser, as the host's controls send their changes.
using System.Web;
using System.Web.UI;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Web.UI.HtmlControls
{
    public class Border : Control
    {
        private string innerHtml;

        /// <summary>The block's markup, in place of its children once set.</summary>
        public string InnerHtml
        {
            get { return innerHtml; }
            set
            {
                innerHtml = value;
                if (Sitecore.Context.ClientPage.IsEvent && ID != null)
                    SheerResponse.SetInnerHtml(ID, value);
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
            output.Write("<div" + GetControlAttributes() + ">");
            if (innerHtml != null)
                output.Write(innerHtml);
            else
                RenderChildren(output);
            output.Write("</div>");
        }
    }

    public class Literal : Control
    {
        protected override void Render(HtmlTextWriter output)
        {
            output.Write(HttpUtility.HtmlEncode(Value));
        }
    }

    public class Label : Control
    {
        public string Header { get; set; }

        protected override void Render(HtmlTextWriter output)
        {
            output.Write("<label" + GetControlAttributes() + ">" + HttpUtility.HtmlEncode(Header ?? Value) + "</label>");
        }
    }

    /// <summary>A list of its ListItem controls, posted as the value of the selected one.</summary>
    public class Listbox : Combobox
    {
    }
}
