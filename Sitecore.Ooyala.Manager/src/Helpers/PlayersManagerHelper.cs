/*
 * Keeps Ooyala player items in Sitecore. It moves a player item into its account's players folder,
 * creating that folder if needed, and copies a Player object's settings, branding, watermark and
 * scrubber values into the item's fields. Boolean settings are stored as "1" or "0", the value
 * format of a Sitecore checkbox field.
 */
namespace Sitecore.Ooyala.Manager.Helpers
{
    using System;

    using Diagnostics;
    using Sitecore.Data.Items;
    using Sitecore.Ooyala.Provider.Logic.Publish;

    /// <summary>
    /// Static helper class for Player Management
    /// </summary>
    public class PlayersManagerHelper : ItemHelper
    {
        /// <summary>
        /// Move player item under the "Media Players" folder of the account
        /// </summary>
        /// <param name="accountItem">accountItem</param>
        /// <param name="playerItem">playerItem</param>
        public static void MovePlayerToAlphabetFolder(Item accountItem, Item playerItem)
        {
            // With no player item the method does nothing.
            if (playerItem == null)
            {
                return;
            }

            try
            {
                // Get root players list folder for specified account
                Item playersListModelFolderItem = AccountHelper.GetAccountRootItem(accountItem, "Ooyala/Players List");
                // The folder is found by its Players List template but is created under the name
                // "Media Players". It is created from the context content database.
                if (playersListModelFolderItem == null)
                {
                    // Get Players List folder template
                    TemplateItem modelTempalte = Context.ContentDatabase.GetTemplate("Ooyala/Players List");

                    // Add new players list folder under the account
                    playersListModelFolderItem = accountItem.Add("Media Players", modelTempalte);
                }

                // If the folder cannot be found or created, the player is left where it is.
                if (playersListModelFolderItem == null)
                {
                    return;
                }

                // Move player item to players list folder
                playerItem.MoveTo(playersListModelFolderItem);

            }
            catch (Exception ex)
            {
                // Any failure is logged at Info level with the full exception and swallowed.
                Log.Info("MoveMediaElementToMediaRoot failed : " + ex, new object());
            }
        }
        /// <summary>
        /// Edit player item
        /// </summary>
        /// <param name="playerItem">playerItem</param>
        /// <param name="player">player</param>
        public static void EditPlayerItem(Item playerItem, Player player)
        {
            try
            {
                // The three branding objects are read before the edit starts; their properties are
                // then copied into fields inside one BeginEdit/EndEdit pair.
                OoyalaBranding ooyalaBranding = player.Branding;
                WatermarkBranding watermarkBranding = player.Watermark;
                ScrubberBranding scrubberBranding = player.Scrubber;
                playerItem.Editing.BeginEdit();
                playerItem.Name = NameNormalization(player.Name);
                playerItem["Id"] = player.ID;
                playerItem["Name"] = player.Name;
                playerItem["Language"] = player.DefaultClosedCaptionLanguage;
                playerItem["ProviderHomepageUrl"] = player.ProviderHomepageUrl;
                // Each boolean is written as "1" for true and "0" for false.
                playerItem["BufferOnPause"] = player.BufferOnPause ? "1" : "0";
                playerItem["IsDefault"] = player.IsDefault ? "1" : "0";
                playerItem["AccentColor"] = ooyalaBranding.AccentColor;
                playerItem["ShowShareButton"] = ooyalaBranding.ShowShareButton ? "1" : "0";
                playerItem["DiggSharing"] = ooyalaBranding.DiggSharing ? "1" : "0";
                playerItem["EmailSharing"] = ooyalaBranding.EmailSharing ? "1" : "0";
                playerItem["FacebookSharing"] = ooyalaBranding.FacebookSharing ? "1" : "0";
                playerItem["TwitterSharing"] = ooyalaBranding.TwitterSharing ? "1" : "0";
                playerItem["UrlSharing"] = ooyalaBranding.UrlSharing ? "1" : "0";
                playerItem["EnableErrorScreen"] = ooyalaBranding.EnableErrorScreen ? "1" : "0";
                playerItem["ShowAdCountdown"] = ooyalaBranding.ShowAdCountdown ? "1" : "0";
                playerItem["ShowBitrateButton"] = ooyalaBranding.ShowBitrateButton ? "1" : "0";
                playerItem["ShowChannelButton"] = ooyalaBranding.ShowChannelButton ? "1" : "0";
                playerItem["ShowEmbedButton"] = ooyalaBranding.ShowEmbedButton ? "1" : "0";
                playerItem["ShowEndScreenReplayButton"] = ooyalaBranding.ShowEndScreenReplayButton ? "1" : "0";
                playerItem["ShowInfoButton"] = ooyalaBranding.ShowInfoButton ? "1" : "0";
                playerItem["ShowInfoScreenDescription"] = ooyalaBranding.ShowInfoScreenDescription ? "1" : "0";
                playerItem["ShowInfoScreenHomepageLink"] = ooyalaBranding.ShowInfoScreenHomepageLink ? "1" : "0";
                playerItem["ShowInfoScreenTitle"] = ooyalaBranding.ShowInfoScreenTitle ? "1" : "0";
                playerItem["ShowVolumeButton"] = ooyalaBranding.ShowVolumeButton ? "1" : "0";
                // Alpha is stored as text by calling ToString with no culture argument.
                playerItem["Alpha"] = watermarkBranding.Alpha.ToString();
                playerItem["ClickUrl"] = watermarkBranding.ClickUrl;
                // Both the watermark and the scrubber have an ImageUrl, so the watermark's goes to
                // "watermarkImageUrl" and the scrubber's goes to "ImageUrl".
                playerItem["watermarkImageUrl"] = watermarkBranding.ImageUrl ;
                playerItem["AlwaysShow"] = scrubberBranding.AlwaysShow ? "1" : "0";
                playerItem["ImageUrl"] = scrubberBranding.ImageUrl;

                playerItem.Editing.EndEdit();
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the exception is not rethrown.
                Log.Info("EditMediaItem failed: " + ex.Message, new object());
            }
        }
    }
}
