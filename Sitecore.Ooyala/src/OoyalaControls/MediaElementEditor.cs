using System;
using System.Collections.Generic;
using Sitecore.Data.Items;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.MediaContent;
using Sitecore.Web;
using Sitecore.Web.UI.HtmlControls;
using Sitecore.Web.UI.Pages;

namespace Sitecore.Ooyala.OoyalaControls
{
    /// <summary>
    /// The MediaElementEditor dialog that EditMediaElementButton opens (?id=ITEM): the custom metadata
    /// of a video or channel in the Metadata control, with a field for each key of its account's assets
    /// and the item's own values; OK stores the filled pairs on the item and sends them to the service.
    /// </summary>
    public class MediaElementEditor : DialogForm
    {
        protected Metadata Metadata;

        protected Item MediaItem
        {
            get { return Context.ContentDatabase.GetItem(WebUtil.GetQueryString("id")); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Context.ClientPage.IsEvent || MediaItem == null)
            {
                return;
            }

            Metadata.AccountItem = AccountHelper.GetAccountItem(MediaItem);
            foreach (KeyValuePair<string, string> pair in MediaContentManager.ConvertMetadataStringValueToDictionary(MediaItem[Templates.MediaElement.CustomMetadata]))
            {
                var input = Metadata.FindControl("MetadataInput_" + pair.Key) as Edit;
                if (input != null)
                {
                    input.Value = pair.Value;
                }
            }
        }

        protected override void OnOK(object sender, EventArgs args)
        {
            Item media = MediaItem;
            if (media != null)
            {
                media.Editing.BeginEdit();
                media[Templates.MediaElement.CustomMetadata] = Metadata.Value;
                media.Editing.EndEdit();
                MediaContentManager.Edit(media);
            }

            base.OnOK(sender, args);
        }
    }
}
