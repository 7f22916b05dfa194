// Stand-in for the host's multi-select tree: the IDs (or paths) of the selected items, posted
// '|'-separated under its ID, and those items in the client's content database.
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data.Items;
using Sitecore.Web.UI.HtmlControls;

namespace Sitecore.Web.UI.WebControls
{
    public class TreeviewEx : Control
    {
        public TreeviewEx()
        {
            SelectedIDs = new List<string>();
        }

        public List<string> SelectedIDs { get; private set; }

        public override string Value
        {
            get { return string.Join("|", SelectedIDs); }
            set
            {
                SelectedIDs.Clear();
                SelectedIDs.AddRange((value ?? string.Empty).Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries));
            }
        }

        public Item[] GetSelectedItems()
        {
            return SelectedIDs.Select(id => Client.ContentDatabase.Items[id]).Where(item => item != null).ToArray();
        }
    }
}
