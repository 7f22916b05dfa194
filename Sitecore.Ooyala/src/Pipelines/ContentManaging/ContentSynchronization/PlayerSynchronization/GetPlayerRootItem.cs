/*
 * Finds or creates the account's media player list item and stores it in args.RootItem for the
 * later player processors. The first child of args.AccountItem with the PlayerList template is
 * reused; if none exists, a child named "Media Players" is added from that template in the master
 * database. On any failure a status message names 'Players List', the pipeline is aborted, the
 * original exception goes only to the log, and a new OoyalaModuleException is thrown.
 */
using System;
using System.Linq;
using Sitecore.Ooyala.Exceptions;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.MediaPlayers;
using Exception = System.Exception;
using Translate = Sitecore.Globalization.Translate;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization.PlayerSynchronization
{
    public class GetPlayerRootItem : ContentSynchronizationProcessorBase
    {
        /// <summary>
        ///     Method is to get parent item of media players
        /// </summary>
        /// <param name="args"></param>
        public override void Process(ContentSynchronizationArgs args)
        {
            Assert.ArgumentNotNull(args, "GetPlayerRootItem.args");
            Assert.ArgumentNotNull(args.AccountItem, "GetPlayerRootItem.args.AccountItem");

            try
            {
                Item mediaPlayerRootItem = args.AccountItem.Children.FirstOrDefault(
                    ri => ri.TemplateID == Templates.PlayerList.TemplateID);

                if (mediaPlayerRootItem == null)
                {
                    // if not, create it.
                    var templateItem = Database.Master.GetTemplate(Templates.PlayerList.TemplateID);

                    mediaPlayerRootItem = args.AccountItem.Add("Media Players", templateItem);
                }

                // A null result from Add is turned into an exception so it goes through the same
                // abort path.
                if (mediaPlayerRootItem == null)
                {
                    throw new OoyalaModuleException("Root item 'Media Players' cannot be created!");
                }

                args.RootItem = mediaPlayerRootItem;
            }
            catch (Exception e)
            {
                args.Job.Status.Messages.Add(Translate.Text("Getting item 'Players List' failed!"));

                args.AbortPipeline();

                Log.Error(string.Format("Sitecore.Ooyala module:    ***    GetPlayerRootItem process failed. An Exception is: {0}", e), this);
                throw new OoyalaModuleException("GetPlayerRootItem process failed");
            }
        }
    }
}
