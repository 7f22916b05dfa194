// Stand-in for the host's Sheer controls that dialog forms bind: each has an ID and a value that the
// browser posts back under its ID; a data-bound control names its DataContext control by ID. A control
// renders its markup (for the content editor's fields and a control refreshed in the browser).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.UI;

namespace Sitecore.Web.UI.HtmlControls
{
    public class Control : System.Web.UI.Control
    {
        private static int uniqueId;
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();

        public virtual string Value { get; set; }

        public bool Disabled { get; set; }

        public string Class { get; set; }

        public string Background { get; set; }

        /// <summary>The attributes that the control's markup carries beside its own.</summary>
        public Dictionary<string, string> Attributes
        {
            get { return attributes; }
        }

        /// <summary>The ID of a child part of the control.</summary>
        public string GetID(string suffix)
        {
            return ID + "_" + suffix;
        }

        /// <summary>The control's attributes in its markup: ID, class, disabled, background, then the others.</summary>
        public string GetControlAttributes()
        {
            var result = new StringBuilder();
            Action<string, string> add = (name, value) => result.Append(value == null ? string.Empty : " " + name + "=\"" + HttpUtility.HtmlAttributeEncode(value) + "\"");
            add("id", ID);
            add("class", Class);
            add("disabled", Disabled ? "disabled" : null);
            add("style", string.IsNullOrEmpty(Background) ? null : "background:" + Background);
            foreach (KeyValuePair<string, string> attribute in attributes)
                add(attribute.Key, attribute.Value);
            return result.ToString();
        }

        /// <summary>The descendant of that ID (a Sheer control finds its own parts).</summary>
        public override System.Web.UI.Control FindControl(string id)
        {
            return Descendants(this).FirstOrDefault(c => c.ID == id);
        }

        /// <summary>A plain control is a block that holds its children.</summary>
        protected override void Render(HtmlTextWriter output)
        {
            output.Write("<div" + GetControlAttributes() + ">");
            RenderChildren(output);
            output.Write("</div>");
        }

        /// <summary>Within a Sheer control, Context names the host's context (Sitecore.Context), not the request's.</summary>
        protected new static class Context
        {
            public static Sitecore.Web.UI.Sheer.ClientPage ClientPage
            {
                get { return Sitecore.Context.ClientPage; }
            }

            public static Sitecore.Data.Database ContentDatabase
            {
                get { return Sitecore.Context.ContentDatabase; }
            }
        }

        /// <summary>The name under which the browser posts the control's value.</summary>
        public virtual string PostKey
        {
            get { return ID; }
        }

        public static string GetUniqueID(string prefix)
        {
            return prefix + Interlocked.Increment(ref uniqueId);
        }

        /// <summary>The control of that ID in the same form (the XML control that holds this one).</summary>
        protected T FindInForm<T>(string id) where T : Control
        {
            System.Web.UI.Control root = this;
            while (root.Parent != null)
                root = root.Parent;
            return Descendants(root).OfType<T>().FirstOrDefault(c => c.ID == id);
        }

        internal static System.Collections.Generic.IEnumerable<System.Web.UI.Control> Descendants(System.Web.UI.Control control)
        {
            foreach (System.Web.UI.Control child in control.Controls)
            {
                yield return child;
                foreach (System.Web.UI.Control descendant in Descendants(child))
                    yield return descendant;
            }
        }
    }

    /// <summary>The root and current folder (path or ID) of the items that tree controls show.</summary>
    public class DataContext : Control
    {
        public string Root { get; set; }

        public string Folder { get; set; }

        /// <summary>Takes the root (ro) and folder (fo) that the dialog's URL gives.</summary>
        public void GetFromQueryString()
        {
            if (WebUtil.GetQueryString("ro").Length > 0)
                Root = WebUtil.GetQueryString("ro");
            if (WebUtil.GetQueryString("fo").Length > 0)
                Folder = WebUtil.GetQueryString("fo");
        }
    }

    /// <summary>A tree to pick one item; until one is picked, its data context's folder is the value.</summary>
    public class TreePicker : Control
    {
        private string value;

        public string DataContext { get; set; }

        public override string Value
        {
            get
            {
                DataContext context = value == null ? FindInForm<DataContext>(DataContext) : null;
                return value ?? (context == null ? null : context.Folder);
            }
            set { this.value = value; }
        }
    }

    public class Scrollbox : Control
    {
    }

    public class Edit : Control
    {
        protected override void Render(HtmlTextWriter output)
        {
            output.Write("<input" + GetControlAttributes() + " value=\"" + HttpUtility.HtmlAttributeEncode(Value) + "\" />");
            RenderChildren(output);
        }
    }

    /// <summary>A check box, posted as "1" when checked.</summary>
    public class Checkbox : Control
    {
        public bool Checked { get; set; }

        public override string Value
        {
            get { return Checked ? "1" : string.Empty; }
            set { Checked = value == "1" || value == "true" || value == "on"; }
        }

        protected override void Render(HtmlTextWriter output)
        {
            output.Write("<input type=\"checkbox\"" + GetControlAttributes() + (Checked ? " checked=\"checked\"" : string.Empty) + " />");
        }
    }

    /// <summary>A drop-down list of its ListItem controls, posted as the value of the selected one.</summary>
    public class Combobox : Control
    {
        public ListItem SelectedItem
        {
            get
            {
                var items = Controls.OfType<ListItem>().ToList();
                return items.FirstOrDefault(i => i.Selected) ?? items.FirstOrDefault();
            }
        }

        public override string Value
        {
            get { return SelectedItem == null ? null : SelectedItem.Value; }
            set
            {
                foreach (ListItem item in Controls.OfType<ListItem>())
                    item.Selected = item.Value == value || item.Header == value;
            }
        }
    }

    public class ListItem : Control
    {
        public string Header { get; set; }

        public bool Selected { get; set; }
    }
}
