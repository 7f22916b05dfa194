namespace Sitecore.Ooyala.Helpers
{
    using Sitecore.Data.Items;
    using Sitecore.Ooyala.Labels;
    using Sitecore.Ooyala.MediaContent;
    using Sitecore.Ooyala.MediaContent.Upload;
    using Sitecore.Ooyala.MediaPlayers;
    using Sitecore.Ooyala.Validators;
    using Sitecore.Web;

    /// <summary>
    /// The item helper of the manager layer (Sitecore.Ooyala.Manager.Helpers), with the creation of
    /// new items through this module's managers.
    /// </summary>
    public class ItemHelper : Manager.Helpers.ItemHelper
    {
        /// <summary>
        /// Mirrors a new item of an account with credentials on the Ooyala server: a video opens
        /// the upload form and stays hidden until its upload; a channel, a player or a label is
        /// created there.
        /// </summary>
        /// <param name="item">Created item</param>
        /// <returns>The embed code or ID of the remote object, or an empty string</returns>
        public static new string CreateItem(Item item)
        {
            Item accountItem = GetAccountItem(item);
            if (AccountItemValidator.AreEmptyCredentials(accountItem))
            {
                return string.Empty;
            }

            if (item.TemplateID == Templates.Video.TemplateID)
            {
                VideoUploadManager.RunCreateVideoForm(item, WebUtil.GetQueryString("isPageEditor") == "1");
                item.Editing.BeginEdit();
                item.Appearance.Hidden = true;
                item.Editing.EndEdit();
            }
            else if (item.TemplateID == Templates.Channel.TemplateID)
            {
                return MediaContentManager.Create(item);
            }
            else if (item.TemplateID == Templates.Player.TemplateID)
            {
                return MediaPlayerManager.Create(item);
            }
            else if (item.TemplateID == Templates.Label.TemplateID)
            {
                return LabelManager.Create(item);
            }

            return string.Empty;
        }
    }
}
