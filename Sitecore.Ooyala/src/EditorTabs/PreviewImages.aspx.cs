/*
 * Editor tab page for a media item given by the id query value. It shows the item's stored preview
 * image and fills a flipping gallery with transcoding preview images, which MediaManager fetches
 * using the account's API key and secret. Saving takes the image time typed in
 * SelectedImageTimeBox and marks that generated image as primary on the service. It then writes
 * the image URL into the on-page image and the item's PreviewImageUrl field. Page_Load builds all
 * state on every request, and InitCurrentItem must run first because the other steps read what it
 * sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Globalization;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Managers;

namespace Sitecore.Ooyala.EditorTabs
{
    public partial class PreviewImages : Page
    {
        #region Private Members
        /// <summary>
        /// Rebuilt by Page_Load on every request, including the postback that runs SaveButtonClick.
        /// </summary>
        private Item currentItem;
        private string embed;
        private Item accountItem;
        private MediaManager mediaManager;
        private List<TranscodingPreviewImage> images;

        #endregion

        #region Private Methods
        /// <summary>
        /// The steps run in this order because the later Init methods read the item, embed code and
        /// manager that InitCurrentItem sets; an exception stops the remaining steps.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // prevent any interact by Sitecore Analytics, avoid Session map error
            if (Settings.Analytics.Enabled)
            {
                Sitecore.Analytics.Tracker.CurrentPage.Cancel();
            }

            try
            {
                this.InitCurrentItem();
                this.InitSelectedPreviewImage();
                this.InitPreviewImageGallery();
                this.InitTranslate();
            }
            catch (Exception ex)
            {
                // Only the message is logged, at Info level, and the page still renders whatever
                // controls were already filled.
                Sitecore.Diagnostics.Log.Info("Preview Image Editor failed: an exception is: " + ex.Message, this);
            }
        }

        private void InitTranslate()
        {
            Language currentLanguage = Globalization.GetCurrentLanguage();
            this.PreviewTitle.InnerText = Translate.TextByLanguage("Preview Image", currentLanguage);
            this.SaveButton.Text = Translate.TextByLanguage("Save", currentLanguage);
        }

        /// <summary>
        /// On a postback, ASP.NET runs Page_Load before this click handler, so embed, mediaManager
        /// and images come from a fresh lookup and service call; any missing piece or a non-numeric
        /// time ends without saving.
        /// </summary>
        protected void SaveButtonClick(object sender, EventArgs e)
        {
            int time;
            if (string.IsNullOrEmpty(this.embed) || this.mediaManager == null)
            {
                return;
            }

            if (!int.TryParse(this.SelectedImageTimeBox.Text, out time))
            {
                return;
            }

            if (this.images == null)
            {
                return;
            }

            // The typed value must equal one image's Time exactly; two images with the same Time
            // make SingleOrDefault throw.
            var selectedImg = this.images.Where(im => im.Time == time).SingleOrDefault();
            if (selectedImg == null)
            {
                return;
            }

            // The service is updated first, then the on-page image, then the item's
            // PreviewImageUrl field, all to the chosen image's URL.
            this.mediaManager.SelectPrimaryPreviewImage(this.embed, PrimaryPreviewImage.ImageType.generated, time);

            // change the source image on preview
            this.SelectedPreviewImg.ImageUrl = selectedImg.Url;

            // change the source image in Sitecore
            this.currentItem.Editing.BeginEdit();
            this.currentItem[Templates.MediaElement.PreviewImageUrl] = selectedImg.Url;
            this.currentItem.Editing.EndEdit();

        }

        private void InitCurrentItem()
        {
            string id = this.Request.QueryString["id"];
            if (!string.IsNullOrEmpty(id))
            {
                // The item is read from the master database regardless of the context database.
                this.currentItem = Database.GetDatabase("master").GetItem(new ID(this.Request.QueryString["id"]));
                if (this.currentItem == null)
                {
                    return;
                }

                this.embed = this.currentItem[Templates.MediaElement.Embed];

                // mediaManager and accountItem 
                this.accountItem = AccountHelper.GetAccountItem(this.currentItem);
                if (this.accountItem == null)
                {
                    return;
                }

                // The account item supplies the API key and secret that the manager is built with.
                this.mediaManager = new MediaManager
                {
                    Account =
                        new Provider.Logic.Account(
                        this.accountItem[Templates.Account.ApiKey],
                        this.accountItem[Templates.Account.ApiSecret])
                };
            }
        }

        private void InitSelectedPreviewImage()
        {
            if (this.currentItem == null)
            {
                return;
            }

            // Init the image from Sitecore Item properties
            this.SelectedPreviewImg.ImageUrl = this.currentItem[Templates.MediaElement.PreviewImageUrl];
        }

        private void InitPreviewImageGallery()
        {
            if (this.currentItem == null)
            {
                return;
            }

            // Init the preview image fro Sitecore Item properties
            this.SelectedPreviewImg.ImageUrl = this.currentItem[Templates.MediaElement.PreviewImageUrl];

            // querying the server
            if (string.IsNullOrEmpty(this.embed))
            {
                return;
            }

            // The same list is searched later by SaveButtonClick when a time is saved.
            this.images = this.mediaManager.GetTranscodingPreviewImages(this.embed);

            // render gallery
            this.flip.InnerHtml = string.Empty;
            if (this.images == null)
            {
                return;
            }

            // ImageCounter.InnerText is stored the percentage of the flipping image
            // if images.Count== 0 || images.Count==1, it's set with 0 {no flip}

            // if 5 images, then should display 0 -> 25 -> 50 -> 75 -> 100
            // if 3 images, then should display 0 -> 50 -> 100
            int imagesCount = this.images.Count;
            int percent = 0;
            if (imagesCount != 1 && imagesCount != 0)
            {
                // Integer division: 4 images give 100 / 3 = 33, so the steps are 0, 33, 66, 99.
                percent = 100 / (imagesCount - 1);
            }

            this.ImageCounter.InnerText = percent.ToString();

            // Fill the flipping images for jquery imageflip
            foreach (TranscodingPreviewImage img in this.images)
            {
                // Each image's Time appears in its element id and is the value SaveButtonClick
                // matches against the text box.
                this.flip.InnerHtml += string.Format("<li title=''><img id='previewimg_{0}' src='{1}'/></li>", img.Time, img.Url);
            }
        }



        #endregion
    }
}
