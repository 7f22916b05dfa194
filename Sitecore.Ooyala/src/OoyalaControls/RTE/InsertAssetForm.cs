/*
 * A dialog that previews a chosen Ooyala video and keeps its embed code and item in the page's
 * server properties. ItemSelected resolves an ID to an item and has RenderingPreviewVideo write an
 * iframe player and the item's details into Listview. Rendering also sets Value and SelectedItem.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.OoyalaControls.RTE;
using Sitecore.Web;
using Sitecore.Web.UI.HtmlControls;
using Sitecore.Web.UI.Pages;

namespace Sitecore.Ooyala.OoyalaControls.RTE
{
    /// <summary>
    /// InsertAssetForm.
    /// </summary>
    public class InsertAssetForm : DialogForm
    {
        #region Protected controls

        protected Border Listview;
        protected Searcher SearcherBox;
        protected Edit Edit1;
        protected Edit Edit2;

        #endregion

        private string value;
        private Item selectedItem;

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get
            {
                // The server property is read once per form instance and cached, and a missing
                // entry becomes an empty string. The setter writes only the server property, so an
                // already cached field keeps the old text.
                if (value == null)
                    value = (Context.ClientPage.ServerProperties["value"] == null) ? string.Empty : Context.ClientPage.ServerProperties["value"].ToString();

                return value;
            }

            set { Context.ClientPage.ServerProperties["value"] = value; }
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>The SelectedItem item.</value>
        protected Item SelectedItem
        {
            get
            {
                // On first read, the item is loaded from the content database by the stored ID.
                // The setter needs a non-null item and stores only its ID.
                if (selectedItem == null && Context.ClientPage.ServerProperties["id"] != null)
                    return selectedItem = Context.ContentDatabase.GetItem(new ID(Context.ClientPage.ServerProperties["id"].ToString()));

                return selectedItem;
            }

            set { Context.ClientPage.ServerProperties["id"] = value.ID.ToString(); }
        }

        /// <summary>
        /// Called when the item is selected.
        /// </summary>
        /// <param name="id">The id.</param>
        protected virtual void ItemSelected(string id)
        {
            var output = new HtmlTextWriter(new StringWriter());
            // The content database is preferred, with master as the fallback. A malformed or null
            // ID, or a missing item, ends the call without changing the preview.
            Database database = Context.ContentDatabase ?? Database.GetDatabase("master");
            if (database == null)
                return;

            Guid itemId;
            if (!Guid.TryParse(id, out itemId))
                return;

            var guid = new ID(itemId);
            if (guid.IsNull)
                return;

            Item item = database.GetItem(new ID(itemId));
            if (item == null)
                return;

            RenderingPreviewVideo(item, output);
            Listview.InnerHtml = output.InnerWriter.ToString();
        }

        /// <summary>
        /// Rendering preview video.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="output">The output.</param>
        protected virtual void RenderingPreviewVideo(Item item, HtmlTextWriter output)
        {
            Assert.ArgumentNotNull(output, "output");
            // The embed code is URL-encoded inside the iframe address and HTML-encoded in the text
            // blocks, so each context gets its own escaping.
            string url = "<iframe width='280px' style='padding:0; border:none;' " +
                         "height='215px' src='/sitecore modules/Web/Ooyala/Sitecore.Ooyala/Layouts/OoyalaVideoPlayer/Default.aspx?" +
                         "height=210&width=275&" +
                         "embedCode=" + HttpUtility.UrlEncode(item[Templates.MediaElement.Embed]) + "'></iframe>";

            Value = item[Templates.MediaElement.Embed];
            SelectedItem = item;
            output.Write(url);

            output.Write("<div><strong>Embed: </strong>" + HttpUtility.HtmlEncode(item[Templates.MediaElement.Embed]) + "</div>");
            output.Write("<div><strong>Name: </strong>" + HttpUtility.HtmlEncode(item[Templates.MediaElement.Name]) + "</div>");
            output.Write("<div><strong>Description: </strong>" + HttpUtility.HtmlEncode(item[Templates.MediaElement.Description]) + "</div>");
        }
    }
}
