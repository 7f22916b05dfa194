/*
 * Fetches all media players of the account from the Ooyala server and creates one Sitecore item
 * per player under args.RootItem, which must already point at the players root. Progress goes to
 * the job's status messages. On any failure the processor adds a failure message, aborts the
 * pipeline, logs the exception and rethrows it as a module exception.
 */
using System;
using Sitecore.Ooyala.Provider.Managers;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentLoading.PlayerLoading
{
    using System.Collections.Generic;
    using Sitecore.Data;
    using Sitecore.Data.Items;
    using Sitecore.Diagnostics;
    using Sitecore.Globalization;
    using Sitecore.Ooyala.Manager.Helpers;
    using Sitecore.Ooyala.MediaPlayers;
    using Sitecore.Ooyala.Provider.Logic;
    using Sitecore.Ooyala.Provider.Logic.Publish;
    using Templates = Sitecore.Ooyala.Templates;

    /// <summary>
    /// LoadPlayers processor class
    /// </summary>
    public class LoadPlayers : ContentLoadingProcessorBase
    {
        /// <summary>
        /// Loads the media players from Ooyala server
        /// </summary>
        /// <param name="args">Content loading arguments</param>
        public override void Process(ContentLoadingArgs args)
        {
            Assert.ArgumentNotNull(args, "LoadPlayers.args");
            Assert.ArgumentNotNull(args.ApiKey, "LoadPlayers.args.ApiKey");
            Assert.ArgumentNotNull(args.ApiSecret, "LoadPlayers.args.ApiSecret");

            try
            {
                var playersManager = new PlayersManager { Account = new Account(args.ApiKey, args.ApiSecret) };
                args.Job.Status.Messages.Add(Translate.Text("Loading media players from the Ooyala server is in process"));

                List<Player> players = playersManager.GetPlayers();
                // The count is reported before any item is created; for example, three players
                // returned yields "Players list contains 3 media players."
                args.Job.Status.Messages.Add(string.Format(Translate.Text("Players list contains {0} media players."), players.Count));

                TemplateItem playerTemplate = Database.Master.GetTemplate(Templates.Player.TemplateID);
                args.Job.Status.Messages.Add(Translate.Text("Creating media player items is in process..."));
                foreach (var player in players)
                {
                    // The item name comes from ItemHelper.NameNormalization, not from the raw
                    // player name.
                    string playerName = ItemHelper.NameNormalization(player.Name);

                    Item playerItem = args.RootItem.Add(playerName, playerTemplate);
                    // MediaPlayerManager fills the new item's fields from the player object. Items
                    // are created and edited one player at a time, so a failure midway leaves the
                    // items created so far in place.
                    MediaPlayerManager.EditPlayerItem(playerItem, player);
                }

                args.Job.Status.Messages.Add(Translate.Text("Creating media player items passed with success"));

                args.Job.Status.Messages.Add("Loading media players passed with success");
            }
            catch (Exception exception)
            {
                args.Job.Status.Messages.Add(Translate.Text("Loading media players process failed."));

                args.AbortPipeline();

                Log.Error(string.Format("Sitecore.Ooyala module:    ***    LoadPlayers process failed. An Exception is: {0}", exception), this);
                throw new Sitecore.Ooyala.Exceptions.OoyalaModuleException("LoadPlayers process failed");
            }
        }
    }
}
