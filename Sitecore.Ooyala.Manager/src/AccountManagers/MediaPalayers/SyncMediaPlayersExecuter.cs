/*
 * Reconciles the Sitecore player items under an account with the remote player list by way of an
 * OperationsManager. It first makes sure a single Players List child exists, creating one if
 * absent, deletes child items with no ID and converts every remaining item into a Player. That
 * list goes to GetPublishOperations, and the resulting queue of Add, Update and Delete operations
 * is drained one by one against the same child items. Progress is written both to ExetuteStatus
 * and to the Sitecore log at Info level, and failed individual operations are only logged, so
 * Success means the run finished without an uncaught exception.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Ooyala.Manager.Validators;
using Sitecore.Ooyala.Manager.Enums;
using Sitecore.SecurityModel;
using Sitecore.Ooyala.Provider.Managers;
using Sitecore.Ooyala.Provider.Logic.Publish;
using Sitecore.Ooyala.Provider.Logic.Synchronization;
using Sitecore.Ooyala.Manager.Helpers;

namespace Sitecore.Ooyala.Manager.AccountManagers.MediaPalayers
{
    /// <summary>
    /// Sync Media Players Executer
    /// </summary>
    public class SyncMediaPlayersExecuter : SyncExetuter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SyncMediaPlayersExecuter"/> class.
        /// </summary>
        /// <param name="accountItem">The account item.</param>
        public SyncMediaPlayersExecuter(Item accountItem)
        {
            // Only the account item is stored; the operations manager is created inside
            // Synchronize from Account.
            this.AccountItem = accountItem;
        }

        /// <summary>
        /// Synchronize Media Players
        /// </summary>
        /// <returns>Synchronization of Media Players status</returns>
        public override SyncContentStatus Synchronize()
        {
            try
            {
                // Declared outside the security block but only used within it.
                Item playersRootItem;

                // Creating, deleting and editing items below runs with Sitecore security checks
                // switched off until this block ends, which covers the whole queue loop.
                using (new SecurityDisabler())
                {
                    // Write info about the start of Ooyala - Synchronization of player
                    string synchronizeStatusMessage = string.Format("Ooyala - Sytecore Synchronization of Players has been started for the account definition item '{0}'", this.AccountItem.Name);
                    // The assignment inside the call sets ExetuteStatus and logs the same message
                    // in one step.
                    Sitecore.Diagnostics.Log.Info(this.ExetuteStatus = synchronizeStatusMessage, this);

                    // If current account item doesn't contain children item (account item or player folder) then method should return errror and write to logger
                    if (!AccountItemValidator.VerifyItemIsNotNullOrEmpty(this.AccountItem))
                    {
                        this.ExetuteStatus = "Ooyala - Sytecore Synchronization of Players has been stopped! The Account Definition Item has no children item!";
                        // The log line names the account item while the status text does not.
                        Sitecore.Diagnostics.Log.Info(string.Format("Ooyala - Sytecore Synchronization of Players has been stopped for the account definition item '{0}'! The Account Definition Item has no children item! ", this.AccountItem.Name), this);
                        // A validator rejection ends the run before anything in the tree is
                        // changed or any operations manager is built.
                        return SyncContentStatus.Error;
                    }

                    // Get media players root item
                    playersRootItem = this.AccountItem.Children.Where(ri => ri.Template.FullName == "Ooyala/Players List").SingleOrDefault();
                    // The master database is fetched by name; it supplies the templates for a
                    // missing players list and for players added later.
                    Database masterDatabase = Database.GetDatabase("master");

                    // The lookup above uses SingleOrDefault, so more than one Players List child
                    // throws and ends in the outer catch as Error, while no such child yields null
                    // and a "Media Players" folder is created here.
                    if (playersRootItem == null)
                    {
                        TemplateItem playersListTemplate = masterDatabase.GetTemplate("Ooyala/Players List");
                        // A newly created folder has no children, so the player list passed on
                        // below is empty.
                        playersRootItem = this.AccountItem.Add("Media Players", playersListTemplate);
                    }

                    // Check if media players root item is null method should return errror and write to logger
                    if (playersRootItem == null)
                    {
                        // Reached only when Add itself returned null.
                        this.ExetuteStatus = "Ooyala - Sytecore Synchronization of Players has been stopped because Players Root item is null";
                        Sitecore.Diagnostics.Log.Info(string.Format("Ooyala - Sytecore Synchronization of Players for the account definition item '{0}' has been stopped because Players Root item is null", this.AccountItem.Name), this);
                        return SyncContentStatus.Error;
                    }

                    // Create operations manager
                    OperationsManager operationsManager = new OperationsManager { Account = this.Account };

                    // define collection of playerms list 
                    List<Player> players = new List<Player>();

                    // child items of the media players root item
                    var playerItems = playersRootItem.Children;

                    // iterate all child item of items base folder
                    foreach (Item curItem in playerItems)
                    {
                        // If current pite has no Ooyala ID then current item should be deleted
                        if (string.IsNullOrEmpty(curItem["ID"]))
                        {
                            // An item without an ID is removed from Sitecore instead of being
                            // turned into a Player for the operations manager.
                            curItem.Delete();
                            continue;
                        }

                        // Define branding item of current item
                        OoyalaBranding branding = new OoyalaBranding
                                                      {
                                                          AccentColor = curItem["AccentColor"],
                                                          ShowShareButton = curItem["ShowShareButton"] == 1.ToString(),
                                                          DiggSharing = curItem["DiggSharing"] == 1.ToString(),
                                                          EmailSharing = curItem["EmailSharing"] == 1.ToString(),
                                                          FacebookSharing = curItem["FacebookSharing"] == 1.ToString(),
                                                          TwitterSharing = curItem["TwitterSharing"] == 1.ToString(),
                                                          UrlSharing = curItem["UrlSharing"] == 1.ToString(),
                                                          EnableErrorScreen = curItem["EnableErrorScreen"] == 1.ToString(),
                                                          ShowAdCountdown = curItem["ShowAdCountdown"] == 1.ToString(),
                                                          ShowBitrateButton = curItem["ShowBitrateButton"] == 1.ToString(),
                                                          ShowChannelButton = curItem["ShowChannelButton"] == 1.ToString(),
                                                          ShowEmbedButton = curItem["ShowEmbedButton"] == 1.ToString(),
                                                          ShowEndScreenReplayButton = curItem["ShowEndScreenReplayButton"] == 1.ToString(),
                                                          ShowInfoButton = curItem["ShowInfoButton"] == 1.ToString(),
                                                          ShowInfoScreenDescription = curItem["ShowInfoScreenDescription"] == 1.ToString(),
                                                          ShowInfoScreenHomepageLink = curItem["ShowInfoScreenHomepageLink"] == 1.ToString(),
                                                          ShowInfoScreenTitle = curItem["ShowInfoScreenTitle"] == 1.ToString(),
                                                          ShowVolumeButton = curItem["ShowVolumeButton"] == 1.ToString()
                                                      };

                        // create related videos item
                        RelatedVideos relatedVideos = new RelatedVideos();
                        
                        // crate scrubber item
                        string fieldValue = curItem["ImageUrl"];
                        // An empty ImageUrl becomes null rather than an empty string, and the same
                        // rule applies to the watermark image and click URL below.
                        ScrubberBranding scrubber = new ScrubberBranding
                                                        {
                                                            ImageUrl = string.IsNullOrEmpty(fieldValue) ? null : fieldValue,
                                                            AlwaysShow = curItem["AlwaysShow"] == 1.ToString()
                                                        };

                        // create WatermarkBranding item
                        float alpha;
                        // The same culture-dependent parse as in the editor: an unparsable Alpha
                        // becomes 0.0.
                        bool canParse = float.TryParse(curItem["Alpha"], out alpha);
                        // fieldValue is reused: it now holds the watermark image URL, read from
                        // the field named watermarkImageUrl rather than ImageUrl.
                        fieldValue = curItem["watermarkImageUrl"];
                        
                        // Get Click Url; if value is empty we send null instead
                        string clickUrl = curItem["ClickUrl"];

                        WatermarkBranding watermark = new WatermarkBranding
                                                          {
                                                              Alpha = canParse ? alpha : 0.0f,
                                                              ClickUrl = string.IsNullOrEmpty(clickUrl) ? null : clickUrl,
                                                              ImageUrl = string.IsNullOrEmpty(fieldValue) ? null : fieldValue
                                                          };

                        // create new player
                        Player tempPlayer = new Player
                                                {
                                                    ID = curItem["ID"],
                                                    Name = curItem["Name"],
                                                    ProviderHomepageUrl = curItem["ProviderHomepageUrl"],
                                                    BufferOnPause = curItem["BufferOnPause"] == 1.ToString(),
                                                    IsDefault = curItem["IsDefault"] == 1.ToString(),
                                                    DefaultClosedCaptionLanguage = curItem["Language"],
                                                    Branding = branding,
                                                    RelatedVideos = relatedVideos,
                                                    Scrubber = scrubber,
                                                    Watermark = watermark
                                                };

                        // Add current item to players list
                        players.Add(tempPlayer);
                    }

                    // Generating Operations Queue
                    this.ExetuteStatus = "Generating of Sync Players Operations queue is in process...";
                    Sitecore.Diagnostics.Log.Info(string.Format("Generating of Sync Players Operations queue for the account definition item '{0}' is in process...", this.AccountItem.Name), this);
                    // The queue is derived from the players built above, whose IDs are taken from
                    // these items.
                    OperationsQueue operationsQueue = operationsManager.GetPublishOperations(players);
                    // The count is taken before draining, e.g. 3 gives "All: 3 operations" and 0
                    // gives "The Queue is empty.".
                    int operationsCount = operationsQueue.Count;
                    this.ExetuteStatus = string.Format("Generating of Sync Players Operations Queue is complete! {0}", operationsCount == 0 ? "The Queue is empty." : string.Format("All: {0} operations", operationsCount));
                    // Placeholder {1} is the account name and {0} the count text, though {1}
                    // appears first in the message.
                    Sitecore.Diagnostics.Log.Info(string.Format("Generating of Sync Players Operations Players for the account definition item '{1}' is complete! {0}", operationsCount == 0 ? "The Queue is empty." : string.Format("All: {0} operations", operationsCount), this.AccountItem.Name), this);

                    // If the Operation Queue is empty then synchronization of Video should be stopped
                    if (operationsQueue.Count == 0)
                    {
                        // An empty queue returns EmptyQueue rather than Success, and leaves the
                        // tree as cleaned and built above.
                        return SyncContentStatus.EmptyQueue;
                    }

                    // Each pass dequeues one entry, so the loop ends once every queued operation
                    // has been taken, whatever its outcome.
                    while (operationsQueue.Count > 0)
                    {
                        // Get current Publish operation from Operation Queue
                        PublishOperation operation = operationsQueue.Dequeue() as PublishOperation;

                        // Entries that are not PublishOperation instances are dropped without a
                        // status change or log entry.
                        if (operation == null)
                        {
                            continue;
                        }

                        switch (operation.Type)
                        {
                            case Operation.OperationType.Delete:
                                this.ExetuteStatus = string.Format("Operation 'Delete Player' is in process... ");
                                Sitecore.Diagnostics.Log.Info(string.Format("Operation 'Delete Player' for the account definition item '{0}' is in process...", this.AccountItem.Name), this);
                                // A delete without an ID is skipped silently, leaving the "in
                                // process" status as it was.
                                if (string.IsNullOrEmpty(operation.ID))
                                {
                                    continue;
                                }

                                // The match is by the item's ID field against the operation's ID,
                                // and only the first match is deleted.
                                Item itemToDelete = playerItems.Where(m => m["ID"] == operation.ID).FirstOrDefault();
                                if (itemToDelete != null)
                                {
                                    itemToDelete.Delete();
                                    this.ExetuteStatus = string.Format("Operation 'Delete Player' is Complete!");
                                    Sitecore.Diagnostics.Log.Info(string.Format("Operation 'Delete Player' for the account definition item '{0}' is Complete!", this.AccountItem.Name), this);
                                    // continue here and break at the end of this case both move on
                                    // to the next queued operation.
                                    continue;
                                }

                                // We have to write here info into log file because we didn't find any item by specific ID
                                this.ExetuteStatus = string.Format("Operation 'Delete Player' failed!");
                                // A delete whose ID matches no item is logged as failed but does
                                // not stop the run.
                                Sitecore.Diagnostics.Log.Info(string.Format("Operation 'Delete Player' for the account definition item '{0}' failed! An exception is: Item wasn't found by the specific embed code", this.AccountItem.Name), this);
                                break;

                            case Operation.OperationType.Add:
                                // operation.Player is read for the status text before anything
                                // else, so an Add operation has to carry a Player.
                                this.ExetuteStatus = string.Format("Operation 'Create new Player' for the Player '{0}' is in process... ", operation.Player.Name);
                                Sitecore.Diagnostics.Log.Info(string.Format("Operation 'Create new Player' for the object '{0}' for the Player definition item '{1}' is in process...", operation.Player.Name, this.AccountItem.Name), this);
                                
                                // Acquire player template
                                TemplateItem playerTemplate = masterDatabase.GetTemplate("Ooyala/Ooyala Video Player");

                                // This inner try keeps a failed add from reaching the outer catch,
                                // so later operations still run.
                                try
                                {
                                    // Add new player item to the media players root folder
                                    Item newItem = playersRootItem.Add(ItemHelper.NameNormalization(operation.Player.Name), playerTemplate);

                                    // Add can return null; the code then falls through to the
                                    // failed status below instead of writing fields.
                                    if (newItem != null)
                                    {
                                        // Fill new player item with fields from operation object
                                        PlayersManagerHelper.EditPlayerItem(newItem, operation.Player);
                                        this.ExetuteStatus = string.Format("Operation 'Create new Player' for the Player '{0}' Complete!", operation.Player.Name);
                                        Sitecore.Diagnostics.Log.Info(string.Format("Operation 'Create new Player' for the Player '{0}' for the account definition item '{1}' is Complete!", operation.Player.Name, this.AccountItem.Name), this);
                                        break;
                                    }

                                    this.ExetuteStatus = string.Format("Operation 'Create new Player' for the Player '{0}' failed!", operation.Player.Name);
                                    Sitecore.Diagnostics.Log.Info(string.Format("Operation 'Create new Player' for the Player '{0}' for the account definition item '{1}' failed! An exception is: Item is nill", operation.Player.Name, this.AccountItem.Name), this);
                                }
                                catch (System.Exception exception)
                                {
                                    this.ExetuteStatus = string.Format("Operation 'Create new Player' for the Player '{0}' failed!", operation.Player.Name);
                                    // The full exception, including its stack trace, is logged for
                                    // a failed add, unlike the message-only text in the loader and
                                    // editor.
                                    Sitecore.Diagnostics.Log.Info(string.Format("Operation 'Create new Player' for the Player '{0}' for the account definition item '{1}' failed! An exception is: {2}", operation.Player.Name, this.AccountItem.Name, exception), this);
                                }

                                // The success break, the null-item path and the catch all reach
                                // the next queued operation from here.
                                break;

                            case Operation.OperationType.Update:
                                // As with Add, the player name is read for the messages, and
                                // operation.ID drives the item lookup.
                                this.ExetuteStatus = string.Format("Operation 'Update Player' for the Player '{0}' is in process... ", operation.Player.Name);
                                Sitecore.Diagnostics.Log.Info(string.Format("Operation 'Update Player' for the Player '{0}' for the account definition item '{1}' is in process...", operation.Player.Name, this.AccountItem.Name), this);

                                // get item to edit
                                Item item = playerItems.Where(m => m["ID"] == operation.ID).FirstOrDefault();

                                // Updates find their item the same way deletes do, by the ID field
                                // in the child list read before the queue was built; no match is
                                // logged as failed.
                                if (item != null)
                                {
                                    // Fill new player item with fields from operation object
                                    PlayersManagerHelper.EditPlayerItem(item, operation.Player);
                                    this.ExetuteStatus = string.Format("Operation 'Update Player' for the object '{0}' is Complete!", operation.Player.Name);
                                    Sitecore.Diagnostics.Log.Info(string.Format("Operation 'Update Player' for the object '{0}' for the account definition item '{1}' is Complete!", operation.Player.Name, this.AccountItem.Name), this);
                                    break;
                                }

                                this.ExetuteStatus = string.Format("Operation 'UpdatePlayer' for the Player '{0}' failed!", operation.Player.Name);
                                Sitecore.Diagnostics.Log.Info(string.Format("Operation 'Update Player' for the Player '{0}' for the account definition item '{1}' failed! An exception is: Item is nill", operation.Player.Name, this.AccountItem.Name), this);
                                break;

                            // Operation types other than Delete, Add and Update are ignored.
                            default:
                                break;
                        }

                    }
                }

                // pretty good - no exceptions occurred
                this.ExetuteStatus = "Ooyala - Sytecore Synchronization of Player is Complete!";
                // Reached after the queue is drained, whatever the outcome of each operation.
                Sitecore.Diagnostics.Log.Info(string.Format("Ooyala - Sytecore Synchronization of Player is Complete for the account definition item '{0}'!", this.AccountItem.Name), this);
                // Success is returned even if some Delete, Add or Update operations failed; those
                // outcomes appear only in the log and the last status message.
                return SyncContentStatus.Success;
            }
            catch (Exception exception)
            {
                // exception has been occurred 
                this.ExetuteStatus = "Ooyala - Sytecore Synchronization of Player Failed!";
                // This assignment overwrites the one above, so the final status holds the account
                // name and the full exception text, which is what gets logged.
                this.ExetuteStatus = string.Format("Ooyala - Sytecore Synchronization of Player Failed for the account definition item '{0}'. An exception is: {1}", this.AccountItem.Name, exception);
                Sitecore.Diagnostics.Log.Info(this.ExetuteStatus, this);
                // Any uncaught exception, such as one from the Players List lookup or an item
                // write, ends the run as Error; items already changed stay changed.
                return SyncContentStatus.Error;
            }
        }
    }
}
