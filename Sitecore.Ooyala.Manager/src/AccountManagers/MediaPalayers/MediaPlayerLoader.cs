using System;
using System.Collections.Generic;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Ooyala.Provider.Managers;
using Sitecore.Ooyala.Manager.Enums;
using Sitecore.SecurityModel;
using Sitecore.Ooyala.Provider.Logic.Publish;
using Sitecore.Ooyala.Manager.Helpers;

namespace Sitecore.Ooyala.Manager.AccountManagers.MediaPalayers
{
    /// <summary>
    /// Media Player Loader class
    /// </summary>
    public class MediaPlayerLoader : LoadManager
    {
        /// <summary>
        /// The Players Manager
        /// </summary>
        private PlayersManager playersManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaPlayerLoader"/> class.
        /// </summary>
        /// <param name="accountItem">The account item.</param>
        public MediaPlayerLoader(Item accountItem)
        {
            this.AccountItem = accountItem;
            this.playersManager = new PlayersManager { Account = this.Account };
        }

        /// <summary>
        /// Loads this instance.
        /// </summary>
        /// <returns>The Load status</returns>
        public override LoadContentStatus Load()
        {
            try
            {
                using (new SecurityDisabler())
                {
                    // LoadStatus is updated at each stage so a caller polling it can see progress
                    // or the reason for failure.
                    this.LoadStatus = "Loading of media players has been started.";

                    // if account item is null return actionResult with error
                    if (this.AccountItem == null)
                    {
                        this.LoadStatus = "Loading of media players is failed. An Exception is: Account definition item is null";
                        return LoadContentStatus.Error;
                    }

                    // get current database
                    Database masterDatabase = OoyalaManager.Instance.MasterDatabase;

                    // get playerList item
                    TemplateItem playerListTemplate = masterDatabase.GetTemplate("Ooyala/Players List");
                    // A new "Media Players" child is added on each load; no existing list is
                    // looked up first.
                    Item playerListItem = this.AccountItem.Add("Media Players", playerListTemplate);

                    // if player list doesn't exist in the account item then item can't be created and method should return error
                    if (playerListItem == null)
                    {
                        this.LoadStatus = "Loading of media players is failed. An Exception is: 'Player List' item is null";
                        return LoadContentStatus.Error;
                    }

                    // get media players list
                    List<Player> playersList = this.playersManager.GetPlayers();
                    // GetPlayers must not return null, or Count throws and the load ends in the
                    // catch as Error.
                    int playerCount = playersList.Count;

                    this.LoadStatus = playerCount == 0 ? "Media player List is empty!" : string.Format("Generating of player definition items is process...");

                    // if media player list is empty then method should return empty status
                    if (playerCount == 0)
                    {
                        // An empty service list stops the load with PlayersEmpty after the list
                        // item has already been created.
                        return LoadContentStatus.PlayersEmpty;
                    }

                    TemplateItem mediaPlayerTemplate = masterDatabase.GetTemplate("Ooyala/Ooyala Video Player");
                    foreach (Player player in playersList)
                    {
                        // get media player item name
                        string mediaPlayerItemName = ItemHelper.NameNormalization(player.Name);

                        // create media player item
                        Item mediaPlayerItem = playerListItem.Add(mediaPlayerItemName, mediaPlayerTemplate);

                        // fill item fields by special values
                        PlayersManagerHelper.EditPlayerItem(mediaPlayerItem, player);
                    }

                    this.LoadStatus = "Loading of Media Players is Complete!";
                    return LoadContentStatus.Success;
                }
            }
            catch (Exception exception)
            {
                // if exception has been occurred then method should return actionResult with error
                this.LoadStatus = "Loading of media players is failed. An Exception is: " + exception.Message;
                Sitecore.Diagnostics.Log.Info("LoadAllMediaPlayers failed. An Exception is: " + exception.Message, this);
                // Any exception, including one partway through the loop, leaves the items created
                // so far in place.
                return LoadContentStatus.Error;
            }
        }
    }
}
