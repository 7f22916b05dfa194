using System.Collections.Generic;
using System.Text;
using System.Web;
using HtmlTextWriter = System.Web.UI.HtmlTextWriter;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Web.UI.HtmlControls;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Ooyala.OoyalaControls.RTE
{
    /// <summary>
    /// The search box of the insert dialogs: its value is the text typed in it, which Search looks for
    /// in the names of the videos and channels of the Ooyala accounts. A click on a found asset calls
    /// the dialog's method that OnSelect names, with the ID of the asset's item.
    /// </summary>
    public class Searcher : Control
    {
        /// <summary>
        /// Gets or sets the name of the dialog's method that takes the selected item's ID.
        /// </summary>
        public string OnSelect { get; set; }

        /// <summary>
        /// Lists the assets whose names hold the text (all of them for no text).
        /// </summary>
        public void Search()
        {
            Database database = Context.ContentDatabase ?? Database.GetDatabase("master");
            Item root = database.GetItem(IDs.Items.MediaLibrary);
            List<Item> assets = root == null ? new List<Item>() : Searching.Searcher.SearchMedia(root, Value, null);

            var results = new StringBuilder();
            foreach (Item asset in assets)
            {
                results.AppendFormat("<div><a href=\"#\" onclick=\"javascript:return scForm.postEvent(this,event,'{0}(&quot;{1}&quot;)')\">{2}</a></div>", OnSelect, asset.ID, HttpUtility.HtmlEncode(asset[Templates.MediaElement.Name]));
            }

            SheerResponse.SetInnerHtml(GetID("Results"), results.ToString());
        }

        protected override void Render(HtmlTextWriter output)
        {
            output.Write("<div" + GetControlAttributes() + ">");
            output.Write("<input name=\"{0}\" value=\"{1}\" /><button onclick=\"javascript:return scForm.postEvent(this,event,'{2}.Search()')\">Search</button>", ID, HttpUtility.HtmlAttributeEncode(Value), ID);
            output.Write("<div id=\"{0}\"></div></div>", GetID("Results"));
        }
    }
}
