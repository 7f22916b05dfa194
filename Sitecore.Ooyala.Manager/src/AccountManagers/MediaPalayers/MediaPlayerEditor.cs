/*
 * Turns Sitecore player definition items into calls on a PlayersManager bound to the editor's
 * account. Create asks the manager for a new player named after the item, writes the returned
 * player back into the item and files it under the players list. Edit rebuilds a full Player
 * object from the item's fields and sends it as a modification, and Delete removes the remote
 * player unless the item is marked default. Each operation catches every exception, logs it at
 * Info level and reports failure through its return value (an empty string or false) instead of
 * throwing.
 */
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Provider.Managers;
using Sitecore.Ooyala.Provider.Logic.Publish;
using Sitecore.SecurityModel;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Ooyala.Manager.AccountManagers.MediaPalayers
{
    /// <summary>
    /// MediaPlayer Content Editor
    /// </summary>
    public class MediaPlayerEditor : ContentEditor
    {
        /// <summary>
        /// The PlayersManager
        /// </summary>
        private PlayersManager playersManager;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MediaPlayerEditor"/> class.
        /// </summary>
        /// <param name="accountItem">The AccountItem.</param>
        public MediaPlayerEditor(Item accountItem)
        {
            // AccountItem is assigned before Account is read on the next line, so the players
            // manager is built with whatever Account yields once the account item is in place;
            // swapping the two lines would read Account before AccountItem is set.
            this.AccountItem = accountItem;
            this.playersManager = new PlayersManager { Account = this.Account };
        }

        /// <summary>
        /// Creates the specified Media Player item.
        /// </summary>
        /// <param name="playerItem">The Player item.</param>
        /// <returns>Player to Create</returns> 
        public override string Create(Item playerItem)
        {
            try
            {
                // Item edits and moves below run with Sitecore security checks switched off for
                // the span of this block.
                using (new SecurityDisabler())
                {
                    // A null item skips the remote call and falls through to the empty-string
                    // result.
                    if (playerItem != null)
                    {
                        //create media player
                        Player player = this.playersManager.CreatePlayer(playerItem.Name);
                        // A null player from the manager also ends in the empty-string result,
                        // leaving the item untouched.
                        if (player != null)
                        {
                            //update media player definition item
                            PlayersManagerHelper.EditPlayerItem(playerItem, player);

                            // The player ID is returned whether or not the item is already under the
                            // players list; an item outside the list is first moved and the tree
                            // refreshed.
                            if (playerItem.Parent.Template.FullName != "Ooyala/Players List")
                            {
                                //move media player definition item to alphabetic root folder
                                PlayersManagerHelper.MovePlayerToAlphabetFolder(this.AccountItem, playerItem);

                                //updates children list to avoid conflict with SmartFolder namer
                                string refreshChildrenCommandList = string.Format("item:refreshchildren(id={0})", playerItem.Parent.ID);
                                // The refresh message is built from the item's parent as read
                                // after the move, so the content tree reloads the folder the item
                                // now lives in.
                                Context.ClientPage.SendMessage(this, refreshChildrenCommandList);
                            }

                            // Callers get the player's ID; an empty string is the only failure
                            // signal this method gives.
                            return player.ID;
                        }
                    }

                    return string.Empty;
                }
            }
            catch (System.Exception exception)
            {
                // Failures are logged at Info level with only the exception message, not the stack
                // trace.
                Log.Info("CreateMediaPlayer failed. An exception is: " + exception.Message, this);
                return string.Empty;
            }
        }

        /// <summary>
        /// Edits the specified item.
        /// </summary>
        /// <param name="playerItem">The Player item.</param>
        /// <returns>
        /// true, if Media Player has just been Edited
        /// </returns>
        public override bool Edit(Item playerItem)
        {
            try
            {
                // The item's ID field holds the remote player's ID; an empty value means the
                // method sends nothing and still returns true.
                string playerId = playerItem["ID"];

                if (!string.IsNullOrEmpty(playerId))
                {
                    // Checkbox fields are compared with "1", the value Sitecore stores for a
                    // ticked box, so an empty or any other value gives false.
                    OoyalaBranding playerBranding = new OoyalaBranding
                                                        {
                                                            AccentColor = playerItem["AccentColor"],
                                                            ShowShareButton = playerItem["ShowShareButton"] == 1.ToString(),
                                                            DiggSharing = playerItem["DiggSharing"] == 1.ToString(),
                                                            EmailSharing = playerItem["EmailSharing"] == 1.ToString(),
                                                            FacebookSharing = playerItem["FacebookSharing"] == 1.ToString(),
                                                            TwitterSharing = playerItem["TwitterSharing"] == 1.ToString(),
                                                            UrlSharing = playerItem["UrlSharing"] == 1.ToString(),
                                                            EnableErrorScreen = playerItem["EnableErrorScreen"] == 1.ToString(),
                                                            ShowAdCountdown = playerItem["ShowAdCountdown"] == 1.ToString(),
                                                            ShowBitrateButton = playerItem["ShowBitrateButton"] == 1.ToString(),
                                                            ShowChannelButton = playerItem["ShowChannelButton"] == 1.ToString(),
                                                            ShowEmbedButton = playerItem["ShowEmbedButton"] == 1.ToString(),
                                                            ShowEndScreenReplayButton = playerItem["ShowEndScreenReplayButton"] == 1.ToString(),
                                                            ShowInfoButton = playerItem["ShowInfoButton"] == 1.ToString(),
                                                            ShowInfoScreenDescription = playerItem["ShowInfoScreenDescription"] == 1.ToString(),
                                                            ShowInfoScreenHomepageLink = playerItem["ShowInfoScreenHomepageLink"] == 1.ToString(),
                                                            ShowInfoScreenTitle = playerItem["ShowInfoScreenTitle"] == 1.ToString(),
                                                            ShowVolumeButton = playerItem["ShowVolumeButton"] == 1.ToString()
                                                        };

                    // Related videos are always sent with default settings; no item field feeds
                    // them.
                    RelatedVideos playerRelatedVideos = new RelatedVideos();

                    // An empty ImageUrl is passed on as an empty string here, whereas the
                    // synchronization path turns it into null.
                    ScrubberBranding playerScrubber = new ScrubberBranding
                                                          {
                                                              ImageUrl = playerItem["ImageUrl"],
                                                              AlwaysShow = playerItem["AlwaysShow"] == 1.ToString()
                                                          };
                    
                    float alpha;
                    // Parsing uses the current culture; an empty or unparsable Alpha field such as
                    // "abc" falls back to 0.0, while "0.5" gives 0.5 in a culture with a dot
                    // decimal separator.
                    bool canParse = float.TryParse(playerItem["Alpha"], out alpha);
                    var playerWatermark = new WatermarkBranding
                                              {
                                                  Alpha = 
                                                      canParse ? alpha : 0.0f,
                                                  ClickUrl = playerItem["ClickUrl"],
                                                  ImageUrl = playerItem["watermarkImageUrl"]
                                              };

                    // The Player carries the same ID it is modified under, and its caption
                    // language comes from the item's Language field.
                    Player player = new Player
                                        {
                                            ID = playerItem["ID"],
                                            Name = playerItem["Name"],
                                            ProviderHomepageUrl = playerItem["ProviderHomepageUrl"],
                                            BufferOnPause = playerItem["BufferOnPause"] == 1.ToString(),
                                            IsDefault = playerItem["IsDefault"] == 1.ToString(),
                                            DefaultClosedCaptionLanguage = playerItem["Language"],
                                            Branding = playerBranding,
                                            RelatedVideos = playerRelatedVideos,
                                            Scrubber = playerScrubber,
                                            Watermark = playerWatermark
                                        };

                    //modify media player
                    this.playersManager.Modify(playerId, player);
                }

                // True is returned both after a modification and when the ID field was empty and
                // nothing was sent.
                return true;
            }
            catch (System.Exception exception)
            {
                Log.Info("Edit media Player failed. An exception is: " + exception.Message, this);
                return false;
            }
        }

        /// <summary>
        /// Deletes the specified Media Player item.
        /// </summary>
        /// <param name="playerItem">The player item.</param>
        /// <returns>true, if player has been deleted</returns>
        public override bool Delete(Item playerItem)
        {
            try
            {
                // Items whose isDefault field is "1" are never deleted remotely, yet the method
                // still returns true for them, so callers cannot tell a skipped default player
                // from a deleted one.
                if (playerItem["isDefault"] != 1.ToString())
                {
                    this.playersManager.Delete(playerItem["ID"]);
                }

                return true;
            }
            catch (System.Exception exception)
            {
                // Any exception from the manager is logged at Info level and reported as false.
                Log.Info("Delete media Player failed. An exception is: " + exception.Message, this);
                return false;
            }
        }
    }
}
