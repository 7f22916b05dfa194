// Stand-in for the host's Sheer controls that dialog forms bind: each has an ID and a value that the
// browser posts back under its ID; a data-bound control names its DataContext control by ID.
using System.Linq;
using System.Threading;

namespace Sitecore.Web.UI.HtmlControls
{
    public class Control : System.Web.UI.Control
    {
        private static int uniqueId;

        public virtual string Value { get; set; }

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
