/*
 * Builds the publish operation queue for the media player items of an account. GetPlayers turns
 * each item in args.SitecoreContent into a Player. GenerateOperationQueue hands that list to an
 * OperationsManager created with the account's API key and secret, stores the returned queue in
 * args.OperationQueue and reports its size.
 */
using System.Collections.Generic;
using System.Linq;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Provider.Logic.Publish;
using Sitecore.Ooyala.Provider.Managers;
using Translate = Sitecore.Globalization.Translate;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization.PlayerSynchronization
{
    public class GenerateOperations : ContentSynchronizationProcessorBase
    {
        public override void Process(ContentSynchronizationArgs args)
        {
            Assert.ArgumentNotNull(args, "GenerateOperations.args");
            Assert.ArgumentNotNull(args.RootItem, "GenerateOperations.args.RootItem");

            args.Job.Status.Messages.Add(Translate.Text("Media Players Synchronization is in process."));

            args.Job.Status.Messages.Add(Translate.Text("Generating Media Players Synchronization Operations..."));

            GenerateOperationQueue(args, GetPlayers(args));
        }

        /// <summary>
        ///     Method is used to get list of players to execute,
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected virtual List<Player> GetPlayers(ContentSynchronizationArgs args)
        {
            var players = new List<Player>();

            foreach (var item in args.SitecoreContent)
            {
                // Items with an empty player ID field are deleted from Sitecore instead of being
                // queued; they still remain in args.SitecoreContent, which this method does not
                // change.
                if (string.IsNullOrEmpty(item[Templates.Player.ID]))
                {
                    item.Delete();
                    continue;
                }

                players.Add(new Player(item));
            }
            return players;
        }

        /// <summary>
        ///     Methos is used to generate queue of 
        /// </summary>
        /// <param name="args"></param>
        /// <param name="players"></param>
        protected virtual void GenerateOperationQueue(ContentSynchronizationArgs args, List<Player> players)
        {
            var operationsManager = new OperationsManager { Account = new Provider.Logic.Account(args.ApiKey, args.ApiSecret) };

            // Any earlier queue on args is replaced by the one built for these players, not merged
            // with it.
            args.OperationQueue = operationsManager.GetPublishOperations(players);

            args.Job.Status.Messages.Add(string.Format(Translate.Text("Generating Media Players  Synchronization Operations finished. There are {0} synchronization operations in the queue"), args.OperationQueue.Count));
        }
    }
}
