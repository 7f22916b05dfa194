/*
 * Applies queued label synchronization operations to the Sitecore label items under the account's
 * label root. Process drains args.OperationQueue, casts each entry to LabelOperation and
 * dispatches it by type to the add, update, delete or move handler. Each handler reports progress
 * through args.Job.Status.Messages and logs failures. The handlers share args.SitecoreContent as
 * the lookup table of label items, matched on the label ID field, and args.RootItem as the parent
 * for top-level labels, so the other label processors that set these args must run first. A
 * failing operation is reported and skipped, and the loop goes on with the next one.
 */
using System;
using System.Linq;
using Sitecore.Ooyala.Exceptions;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Enum;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.Labels;
using Sitecore.Ooyala.Provider.Logic.Synchronization;
using Translate = Sitecore.Globalization.Translate;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization.LabelSynchronization
{
    /// <summary>
    ///     Class is used to execute sync operations
    ///     Operations are:
    ///     1) ADD
    ///     2) UPDATE
    ///     3) DELETE
    ///     4) MOVE
    /// </summary>
    public class ExecuteSyncLabelOperations : ContentSynchronizationProcessorBase
    {
        /// <summary>
        ///     Method to execute sync operations
        /// </summary>
        /// <param name="args"></param>
        public override void Process(ContentSynchronizationArgs args)
        {
            Assert.ArgumentNotNull(args, "ExecuteSyncLabelOperations.args");
            // Each Dequeue shrinks the queue by one, so the loop ends once every queued entry has
            // been taken, including the ones that fail.
            while (args.OperationQueue.Count > 0)
            {
                // The as cast yields null both for a null entry and for an entry of another
                // operation class, and either case only produces a warning.
                var operation = args.OperationQueue.Dequeue() as LabelOperation;
                if (operation == null)
                {
                    args.Job.Status.Messages.Add(Translate.Text("Warning: label Synchronization Operation is null!"));
                    Log.Warn(
                        string.Format(
                            "OoyalaModule *** ExecuteSyncLabelOperations warning: an operation is null. An Account is {0}",
                            args.AccountItem.Name), this);
                }
                else
                {
                    // An operation whose Type matches none of the four cases below falls through
                    // the switch and is dropped without any message.
                    switch (operation.Type)
                    {
                        case Provider.Logic.Synchronization.Operation.OperationType.Add:
                            AddOperation(args, operation);
                            break;
                        case Provider.Logic.Synchronization.Operation.OperationType.Update:
                            UpdateOperation(args, operation);
                            break;
                        case Provider.Logic.Synchronization.Operation.OperationType.Delete:
                            DeleteOperation(args, operation);
                            break;
                        case Provider.Logic.Synchronization.Operation.OperationType.Move:
                            MoveOperation(args, operation);
                            break;
                    }
                }
            }
        }

        /// <summary>
        ///     Method is used to add an item
        /// </summary>
        /// <param name="args"></param>
        /// <param name="operation"></param>
        protected virtual void AddOperation(ContentSynchronizationArgs args, LabelOperation operation)
        {
            args.Job.Status.Messages.Add(string.Format(Translate.Text("'Add' operation for label '{0}' is in process."),
                operation.Label.Name));

            // The label template is read from the master database no matter which database
            // args.RootItem belongs to.
            var templateItem = Database.Master.GetTemplate(Templates.Label.TemplateID);

            // A label with no ParentId goes directly under the root list; otherwise its parent is
            // looked up among the known label items by a case-insensitive comparison of the label
            // ID field, so a ParentId of "AB12" matches an item whose field holds "ab12".
            Item root = operation.Label.ParentId == null
                ? args.RootItem
                : args.SitecoreContent.FirstOrDefault(
                    m => m[Templates.Label.ID].Equals(operation.Label.ParentId, StringComparison.OrdinalIgnoreCase));


            // When the parent is not among the known items, for instance because its own Add comes
            // later in the queue or failed, the label is not created.
            if (root == null)
            {
                args.Job.Status.Messages.Add(
                    string.Format(Translate.Text("Operation 'Add' for label '{0}' failed! Parent item doesn't exist."),
                        operation.Label.Name));

                Log.Error(
                    string.Format(
                        "OoyalaModule *** ExecuteSyncAssetOperations failed: 'Add' operation for label '{0}' is failed! Parent is null. An Account is {1}",
                        operation.Label.Name, args.AccountItem.Name), this);
                return;
            }

            try
            {
                // The item name goes through ItemHelper.NameNormalization, while the label data
                // itself is written into the fields by EditLabelItem below.
                Item labelItem = root.Add(ItemHelper.NameNormalization(operation.Label.Name), templateItem);


                // If Add returns null, nothing is reported, neither success nor failure.
                if (labelItem != null)
                {
                    LabelManager.EditLabelItem(labelItem, operation.Label);
                    // Appending the new item lets a later Add, Update or Move in the same queue
                    // find it, for example as the parent of a child label.
                    args.SitecoreContent.Add(labelItem);

                    args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Add' for label '{0}' passed with success!"),labelItem.Name));
                }
            }
            catch (Exception)
            {
                args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Add' for label '{0}' failed! Label cannot be crreated"), operation.Label.Name));

                Log.Error(
                    string.Format(
                        "OoyalaModule *** ExecuteSyncAssetOperations failed: 'Add' operation for label '{0}' is failed! Label cannot be crreated. An Account is {1}",
                        operation.Label.Name, args.AccountItem.Name), this);
            }
        }

        /// <summary>
        ///     Method is used to update an item
        /// </summary>
        /// <param name="args"></param>
        /// <param name="operation"></param>
        protected virtual void UpdateOperation(ContentSynchronizationArgs args, LabelOperation operation)
        {
            args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Update' for label '{0}' is in process."),
                operation.Label.Name));

            Item item;

            // Unlike the parent lookup in AddOperation, this match is an exact, case-sensitive
            // string comparison of the label ID field with operation.ID.
            item = args.SitecoreContent.FirstOrDefault(m => m[Templates.Label.ID] == operation.ID);

            if (item == null)
            {
                args.Job.Status.Messages.Add(
                    string.Format(Translate.Text("Operation 'Update' failed! Label {0} doesn't exist"),
                        operation.Label.Name));

                Log.Warn(
                    string.Format(
                        "OoyalaModule *** ExecuteSyncAssetOperations Warn: Label{0} doesn't exist. An Account is {1}",
                        operation.Label.Name, args.AccountItem.Name), this);

                return;
            }

            // Only field values change here; the item keeps its place in the tree, since
            // relocating it is the Move operation's job.
            LabelManager.EditLabelItem(item, operation.Label);

            args.Job.Status.Messages.Add(
                string.Format(Translate.Text("Operation 'Update' for label '{0}' passed with success!"),
                    operation.Label.Name));
        }

        /// <summary>
        ///     Method is used to delete an item
        /// </summary>
        /// <param name="args"></param>
        /// <param name="operation"></param>
        protected virtual void DeleteOperation(ContentSynchronizationArgs args, LabelOperation operation)
        {
            // An operation with a null or empty ID is skipped without any status message.
            if (!String.IsNullOrEmpty(operation.ID))
            {
                args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Delete' for Label with embed code'{0}' is in process."), operation.ID));

                var deletingItem = args.SitecoreContent.FirstOrDefault(m => m[Templates.Label.ID] == operation.ID);

                try
                {
                    // A missing item is turned into an exception so that it reaches the same catch
                    // block, status message and error log as a failing Delete call.
                    if (deletingItem == null)
                    {
                        throw new OoyalaModuleException(String.Format("Label with embed code {0} doesn't exist!", operation.ID));
                    }
                    else
                    {
                        deletingItem.Delete();
                    }
                }
                catch (Exception e)
                {
                    args.Job.Status.Messages.Add(
                        string.Format(Translate.Text("Operation 'Delete' failed! Label with embed code {0} doesn't exist"), operation.ID));

                    Log.Error(string.Format("OoyalaModule *** DeleteOperation failed. An exaption is: {0}", e.Message), this);
                }
                args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Delete' for Label with embed code '{0}' passed with success!"), operation.ID));
            }
        }

        /// <summary>
        ///     Method is used to move an item
        /// </summary>
        /// <param name="args"></param>
        /// <param name="operation"></param>
        protected virtual void MoveOperation(ContentSynchronizationArgs args, LabelOperation operation)
        {
            args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Move' for Label '{0}' is in process."), operation.Label.Name));

            // The lookup uses the same exact comparison as UpdateOperation; a missing item only
            // adds a status message and is not logged.
            Item item = args.SitecoreContent.FirstOrDefault(m => m[Templates.Label.ID] == operation.ID);
            if (item == null)
            {
                args.Job.Status.Messages.Add(
                    string.Format(Translate.Text("Operation 'Move' for label '{0}' is failed! The Label Item doesn't exist."),
                        operation.Label.Name));
                return;
            }
            // Fields are written before the parent check, so a label whose new parent cannot be
            // found still keeps the updated values.
            LabelManager.EditLabelItem(item, operation.Label);

            // A move happens only when the current parent's label ID field differs from the
            // requested ParentId; otherwise the operation amounts to the field update above.
            if (item.Parent[Templates.Label.ID] != operation.Label.ParentId)
            {
                // The target parent is resolved as in AddOperation, with args.RootItem for a null
                // ParentId, except that the comparison here is case-sensitive.
                Item root = operation.Label.ParentId != null
                    ? args.SitecoreContent.FirstOrDefault(m => m[Templates.Label.ID] == operation.Label.ParentId)
                    : args.RootItem;

                if (root == null)
                {
                    args.Job.Status.Messages.Add(
                        string.Format(Translate.Text("Operation 'Move' for label '{0}' is failed! Parent Item  doesn't exist."),
                            operation.Label.Name));

                    Log.Error(
                        string.Format(
                            "OoyalaModule *** ExecuteSyncAssetOperations failed: 'Move' operation for label '{0}' is failed! Parent is null. An Account is {1}",
                            operation.Label.Name, args.AccountItem.Name), this);
                    return;
                }
                try
                {
                    // This call runs before MoveTo because it takes the current parent through
                    // item.Parent, which would already be the new parent after the move.
                    LabelManager.SyncAssetOnLabelAssigningForMovingLabels(item, item.Parent, root);
                    item.MoveTo(root);
                }
                catch (Exception exception)
                {
                    args.Job.Status.Messages.Add(
                        string.Format(Translate.Text("Operation 'Move' for label '{0}' failed!"),
                            operation.Label.Name));

                    Log.Error(
                        string.Format(
                            "OoyalaModule *** ExecuteSyncAssetOperations failed: 'Move' operation for label '{0}' failed! An Account is {1}. An exception is: {2}",
                            operation.Label.Name, args.AccountItem.Name, exception.Message), this);
                }
            }

            args.Job.Status.Messages.Add(
                string.Format(Translate.Text("Operation 'Move' for Label '{0}' passed with success!"),
                    operation.Label.Name));
        }
    }
}
