/*
 * Provides a Sheer UI button that opens the media element editor dialog for one item. On the
 * initial load, OnLoad looks up ItemID in the master database and disables the button unless the
 * item's status is live or paused. It then titles the button by the item's template and stores the
 * item ID through MediaItem. On click, DoClick reads that ID back and opens the editor in a modal
 * dialog.
 */
using System;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Text;
using Sitecore.Web;
using Sitecore.Web.UI.HtmlControls;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Ooyala.FieldTypes
{
    public class EditMediaElementButton : Button
    {
        protected Item mediaItem;

        public string ItemID { get; set; }

        /// <summary>
        /// The getter loads the item from Context.ContentDatabase using the stored server property
        /// and caches it per instance; the setter stores only the ID, not the item itself.
        /// </summary>
        protected Item MediaItem
        {
            get
            {
                if (mediaItem == null)
                {
                    var itemID = Context.ClientPage.ServerProperties["id"];
                    if (itemID != null)
                    {
                        mediaItem = Context.ContentDatabase.GetItem(new ID(itemID.ToString()));
                    }
                }

                return mediaItem;
            }

            set
            {
                Context.ClientPage.ServerProperties["id"] = value.ID.ToString();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            Width = 90;

            // Setup runs only on the initial render; on postbacks the item is found later through
            // the stored server property.
            if (Context.ClientPage.IsEvent)
            {
                return;
            }

            this.Header = "Edit";

            if(string.IsNullOrEmpty(this.ItemID))
            {
                return;
            }
            var db = Sitecore.Data.Database.GetDatabase("master");
            var mediaElementItem = db.GetItem(new ID(ItemID));

            if(mediaElementItem == null)
            {
                this.Disabled = true;
                return;
            }

            // Other statuses only disable the button; the item is still stored and the header is
            // still set.
            if (mediaElementItem[Templates.MediaElement.Status] != "live" && mediaElementItem[Templates.MediaElement.Status] != "paused")
            {
                this.Disabled = true;
            }

            this.MediaItem = mediaElementItem;

            if(MediaItem.TemplateID == Templates.Channel.TemplateID)
            {
                this.Header = "Edit Channel";
            }
            else if (MediaItem.TemplateID == Templates.Video.TemplateID)
            {
                this.Header = "Edit Video";
            } 
        }

        protected override void DoClick(Message message)
        {
            base.DoClick(message);

            var url = new UrlString("/sitecore/shell/default.aspx?xmlcontrol=MediaElementEditor");

            // Without a stored ID no dialog opens.
            if (MediaItem != null)
            {
                url.Append("id", MediaItem.ID.ToString());

                Context.ClientPage.ClientResponse.ShowModalDialog(url.ToString(), "1000","635",string.Empty,false);
            }
        }
    }
}
