// Stand-in for the host's content editor field controls: a field's control gives and takes the field's
// value (IContentField); a text box, and a drop list of the names of the items below its Source.
using System.Linq;
using System.Web;
using System.Web.UI;
using Sitecore.Data.Items;
using Control = Sitecore.Web.UI.HtmlControls.Control;

namespace Sitecore.Shell.Applications.ContentEditor
{
    public interface IContentField
    {
        string GetValue();

        void SetValue(string value);
    }

    public class Text : Control
    {
        public bool ReadOnly { get; set; }

        protected override void Render(HtmlTextWriter output)
        {
            output.Write("<input" + GetControlAttributes() + (ReadOnly ? " readonly=\"readonly\"" : string.Empty) + " value=\"" + HttpUtility.HtmlAttributeEncode(Value) + "\" />");
        }
    }

    public class ValueLookup : Control
    {
        /// <summary>The item whose field the control edits.</summary>
        public string ItemID { get; set; }

        /// <summary>The item (path or ID) whose children are the choices.</summary>
        public string Source { get; set; }

        /// <summary>The message that the browser sends when the choice changes.</summary>
        public string Change { get; set; }

        protected override void Render(HtmlTextWriter output)
        {
            Item source = string.IsNullOrEmpty(Source) ? null : Client.ContentDatabase.GetItem(Source);
            output.Write("<select" + GetControlAttributes() + ">");
            foreach (Item choice in source == null ? Enumerable.Empty<Item>() : source.Children)
                output.Write("<option" + (choice.Name == Value ? " selected=\"selected\"" : string.Empty) + ">" + HttpUtility.HtmlEncode(choice.Name) + "</option>");
            output.Write("</select>");
        }
    }
}
