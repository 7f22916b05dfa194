/*
 * Applies queued player synchronization operations to the player items under the players root.
 * Process drains args.OperationQueue and hands each PublishOperation to the add, update or delete
 * method for its type. Those methods rely on args.RootItem, which GetPlayerRootItem sets, and on
 * args.SitecoreContent holding the existing player items, matched by their "ID" field. Every step
 * reports its progress and result through args.Job.Status.Messages. When an item is missing, the
 * operation is reported and skipped rather than thrown.
 */
using System;
using System.Linq;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.MediaPlayers;
using Sitecore.Ooyala.Provider.Logic.Synchronization;
using Translate = Sitecore.Globalization.Translate;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization.PlayerSynchronization
{
    public class ExecuteSyncPlayerOperations : ContentSynchronizationProcessorBase
    {
        /// <summary>
        ///     Method to execute sync operations
        /// </summary>
        /// <param name="args"></param>
        public override void Process(ContentSynchronizationArgs args)
        {
            Assert.ArgumentNotNull(args, "ExecuteSyncPlayerOperations.args");
            // AccountItem is checked up front because its Name goes into the log messages for
            // null, failed and missing-item cases.
            Assert.ArgumentNotNull(args.AccountItem, "ExecuteSyncPlayerOperations.args.AccountItem");

            // The loop runs until the queue is empty. An exception thrown by a handler leaves the
            // remaining operations in the queue, unprocessed.
            while (args.OperationQueue.Count > 0)
            {
                // Anything that is not a PublishOperation is reported as null. There is no Move
                // case because players have no hierarchy.
                var publishOperation = args.OperationQueue.Dequeue() as PublishOperation;
                if (publishOperation == null)
                {
                    args.Job.Status.Messages.Add(Translate.Text("Warning: Asset Synchronization Operation is null!"));
                    Log.Warn(
                        string.Format(
                            "OoyalaModule *** ExecuteSyncPlayerOperations warning: an operation is null. An Account is {0}",
                            args.AccountItem.Name), this);
                }
                else
                {
                    // Types without a case here are dequeued and dropped without any message.
                    switch (publishOperation.Type)
                    {
                        case Provider.Logic.Synchronization.Operation.OperationType.Delete:
                            DeleteOperation(args, publishOperation);
                            break;
                        case Provider.Logic.Synchronization.Operation.OperationType.Add:
                            AddOperation(args, publishOperation);
                            break;
                        case Provider.Logic.Synchronization.Operation.OperationType.Update:
                            UpdateOperation(args, publishOperation);
                            break;
                    }
                }
            }
        }

        /// <summary>
        ///     Add publish
        /// </summary>
        /// <param name="args"></param>
        /// <param name="operation"></param>
        protected virtual void AddOperation(ContentSynchronizationArgs args, PublishOperation operation)
        {
            args.Job.Status.Messages.Add(string.Format(Translate.Text("'Add' operation for label '{0}' is in process."), operation.Player.Name));

            var templateItem = Database.Master.GetTemplate(Templates.Player.TemplateID);

            // New players always go directly under the players root, and the new item is not
            // appended to SitecoreContent.
            Item playerItem = args.RootItem.Add(ItemHelper.NameNormalization(operation.Player.Name), templateItem);

            // A null result from Add ends the operation with a warning, and no fields are written.
            if (playerItem == null)
            {
                args.Job.Status.Messages.Add(
                    string.Format(Translate.Text("Operation 'Add' for an Player '{0}' failed. Parent item doesn't exist."),
                        operation.Player.Name));

                Log.Warn(
                    string.Format(
                        "OoyalaModule *** ExecuteSyncPlayerOperations failed: 'Add' operation for player '{0}' failed. Media Player Item cannnot be created. An Account is {1}",
                        operation.Player.Name, args.AccountItem.Name), this);
                return;
            }

            // The platform player's values are written only after the item exists. The item's own
            // name came from the normalized platform name, not from this call.
            MediaPlayerManager.EditPlayerItem(playerItem, operation.Player);

            args.Job.Status.Messages.Add(string.Format(Translate.Text(" Operation 'Add' for Player '{0}' passed with success!"), operation.Player.Name));
        }

        /// <summary>
        ///     Update publish
        /// </summary>
        /// <param name="args"></param>
        /// <param name="operation"></param>
        protected virtual void UpdateOperation(ContentSynchronizationArgs args, PublishOperation operation)
        {
            args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Update' for Player '{0}' is in process."),
                operation.Player.Name));

            // Items are matched on their "ID" field, which GenerateOperations checks through
            // Templates.Player.ID.
            Item item = args.SitecoreContent.FirstOrDefault(m => m["ID"] == operation.ID);

            // An update for a player not in SitecoreContent is logged as an error and skipped. It
            // is never turned into an add.
            if (item == null)
            {
                args.Job.Status.Messages.Add(
                    string.Format(Translate.Text("Operation 'Update' failed! An Player {0} doesn't exist"),
                        operation.Player.Name));

                Log.Error(
                    string.Format(
                        "OoyalaModule *** ExecuteSyncAssetOperations Warn: Media Player {0} doesn't exist. An Account is {1}",
                        operation.Player.Name, args.AccountItem.Name), this);

                return;
            }

            // Only the fields are rewritten here. The item keeps its current name and place in the
            // tree.
            MediaPlayerManager.EditPlayerItem(item, operation.Player);

            args.Job.Status.Messages.Add(
                string.Format(Translate.Text("Operation 'Update' for Player '{0}' passed with success!"),
                    operation.Player.Name));

        }

        /// <summary>
        ///     Delete publish
        /// </summary>
        /// <param name="args"></param>
        /// <param name="operation"></param>
        protected virtual void DeleteOperation(ContentSynchronizationArgs args, PublishOperation operation)
        {
            args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Delete' for Player with embed code'{0}' is in process."), operation.ID));

            // With an empty ID, nothing is deleted, but the success message below is still added.
            if (!String.IsNullOrEmpty(operation.ID))
            {
                // The match is exact and case-sensitive. Only the first matching item is deleted,
                // so a duplicate ID leaves the other items in place.
                Item deletingItem = args.SitecoreContent.FirstOrDefault(m => m["ID"] == operation.ID);

                // A missing item returns early, so unlike the empty-ID case, no success message is
                // added.
                if (deletingItem == null)
                {
                    args.Job.Status.Messages.Add(
                        string.Format(Translate.Text("Operation 'Delete' failed! Player with embed code {0} doesn't exist"), operation.ID));
                    return;
                }

                // Delete is not wrapped in a try block, so an exception here leaves Process and
                // stops the rest of the queue.
                deletingItem.Delete();
            }

            args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Delete' for Player with embed code '{0}' passed with success!"), operation.ID));
        }
    }
}
