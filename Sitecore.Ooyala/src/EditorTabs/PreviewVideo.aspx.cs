/*
 * Cancels analytics tracking and sets a translated title. It then reads the media item named by
 * the id query value from master and writes a player script tag carrying that item's embed code
 * into VideoContainer.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Globalization;
using Sitecore.Ooyala.Manager.Helpers;

namespace Sitecore.Ooyala.EditorTabs
{
    public partial class PreviewVideo : Page
    {
        #region Private Methods

        /// <summary>
        /// InitCurrentItem must run before RenderVideo, which reads embed; when id is missing or
        /// the item is not found, embed stays null and string.Format writes an empty embedCode.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // prevent any interact by Sitecore Analytics, avoid Session map error
            if (Settings.Analytics.Enabled)
            {
                Sitecore.Analytics.Tracker.CurrentPage.Cancel();
            }

            this.InitTranslate();
            this.InitCurrentItem();
            this.RenderVideo();
        }

        /// <summary>
        /// Set only by InitCurrentItem and read by RenderVideo within the same request.
        /// </summary>
        private string embed;
        private void InitTranslate()
        {
            Language currentLanguage = Globalization.GetCurrentLanguage();
            this.PreviewTitle.InnerText = Translate.TextByLanguage("Video Preview", currentLanguage);
        }

        private void RenderVideo()
        {
            this.VideoContainer.InnerHtml = string.Format("<script type='text/javascript' src='http://player.ooyala.com/player.js?width=500&height=300&embedCode={0}'></script>", this.embed);
        }

        private void InitCurrentItem()
        {
            string id = this.Request.QueryString["id"];
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            Item currentItem = Database.GetDatabase("master").GetItem(new ID(this.Request.QueryString["id"]));
            if (currentItem == null)
            {
                return;
            }

            this.embed = currentItem[Templates.MediaElement.Embed];
        }
        #endregion
    }
}
