/*
 * Brings the Sitecore label items under an account definition item into line with a queue of label
 * operations built by OperationsManager. Synchronize first finds or creates the Labels root item
 * and then reads every existing label item once into a snapshot. It skips items that are already
 * gone, deletes items with an empty "ID", and turns the rest into Label objects. Those objects go
 * to GetLabelsOperations, and the returned queue is drained one LabelOperation at a time to add,
 * update, delete or move Sitecore items. Progress is reported through ExetuteStatus and Log.Info,
 * and the run ends with a SyncContentStatus.
 */
namespace Sitecore.Ooyala.Manager.AccountManagers.Labels
{

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Sitecore.Data;
    using Sitecore.Data.Items;
    using Sitecore.Diagnostics;
    using Sitecore.Ooyala.Manager.Enums;
    using Sitecore.Ooyala.Manager.Helpers;
    using Sitecore.Ooyala.Manager.Validators;
    using Sitecore.Ooyala.Provider.Logic.MediaObjects;
    using Sitecore.Ooyala.Provider.Logic.Synchronization;
    using Sitecore.Ooyala.Provider.Managers;
    using Sitecore.SecurityModel;

    using Label = Sitecore.Ooyala.Provider.Logic.MediaObjects.Label;

    /// <summary>
    /// The SyncLabelsExecuter is using to run Account items synchronizing in a separate thread 
    /// </summary>
    public class SyncLabelsExecuter : SyncExetuter
    {
        #region Constructors and Destructors

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="accountItem"> The account definition item </param>
        public SyncLabelsExecuter(Item accountItem)
        {
            // The stored account item is the anchor for the whole run: Synchronize validates it,
            // searches or extends it for the Labels root, and puts its name in every log message.
            this.AccountItem = accountItem;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The method is using to run synchronizing
        /// </summary>
        /// <returns>
        /// The <see cref="SyncContentStatus"/>.
        /// </returns>
        public override SyncContentStatus Synchronize()
        {
            // The outer try turns any exception not caught inside, including one from the
            // validator, the helpers or the database, into an Error result with a logged message,
            // so the caller always gets a status back instead of an exception.
            try
            {
                // disabling security because the background thread can't access content
                using (new SecurityDisabler())
                {
                    // The format result is assigned to ExetuteStatus inside the Log.Info argument,
                    // so the status shown to the caller and the log line carry the same text.
                    Log.Info(
                        this.ExetuteStatus =
                        string.Format(
                            "Ooyala - Sytecore Synchronization of Labels has been started for the account definition item '{0}'", 
                            this.AccountItem.Name), 
                        this);

                    // When the validator rejects the account item, the run stops with Error before
                    // any Labels root is created or any label item is touched.
                    if (!AccountItemValidator.VerifyItemIsNotNullOrEmpty(this.AccountItem))
                    {
                        this.ExetuteStatus =
                            "Ooyala - Sytecore Synchronization of Labels has been stopped! The Account Definition Item has no children item!";
                        Log.Info(
                            string.Format(
                                "Ooyala - Sytecore Synchronization of Labels has been stopped for the account definition item '{0}'! The Account Definition Item has no children item! ", 
                                this.AccountItem.Name), 
                            this);
                        return SyncContentStatus.Error;
                    }

                    // search Labels root item
                    var labelsRootItem = AccountHelper.GetAccountRootItem(this.AccountItem, "Ooyala/Labels List");

                    // The master database from the OoyalaManager singleton is used only to resolve
                    // templates, both for a new Labels root and for new label items.
                    Database db = OoyalaManager.Instance.MasterDatabase;

                    // A missing Labels root is not an error: a child named "Labels" is added under
                    // the account item from the "Ooyala/Labels List" template, and the run goes on
                    // with that new root.
                    if (labelsRootItem == null)
                    {
                        // if the root is null - create root
                        var rootTemplate = db.GetTemplate("Ooyala/Labels List");
                        labelsRootItem = this.AccountItem.Add("Labels", rootTemplate);
                    }

                    // This second check covers the case where Add returned null, so the run stops
                    // with Error before anything reads from the root.
                    if (labelsRootItem == null)
                    {
                        this.ExetuteStatus = "Ooyala - Sytecore Synchronization of Labels has been stopped because Labels Root item is null";
                        Log.Info(
                            string.Format(
                                "Ooyala - Sytecore Synchronization of Labels for the account definition item '{0}' has been stopped because Labels Root item is null",
                                this.AccountItem.Name),
                            this);
                        return SyncContentStatus.Error;
                    }

                    // The operations manager gets this executer's Account, which ties the queue it
                    // builds to the same account as the Sitecore items.
                    var operationsManager = new Provider.Managers.OperationsManager { Account = this.Account };

                    // check all Labels in Sitecore and create the List of our labels
                    var labelObjects = new List<Provider.Logic.MediaObjects.Label>();

                    // This list is read once and then used for every later lookup by "ID"; items
                    // added during this run are not in it, so the create branch also searches
                    // under the Labels root for a parent created in the same run.
                    var labelsListItems = LabelsManagerHelper.LabelsList(labelsRootItem);

                    // Each snapshot item either becomes a Label object, is deleted for having an
                    // empty "ID", or is skipped; only the first kind reaches GetLabelsOperations.
                    foreach (var labelsListItem in labelsListItems)
                    {
                        // Labels removed together with a deleted ancestor label are no longer in the database.
                        if (labelsListItem.Database.GetItem(labelsListItem.ID) == null)
                        {
                            // Deleting a label also removes its descendants, so snapshot entries
                            // that were under an item deleted earlier in this loop would no longer
                            // resolve and are skipped here instead of being read or deleted again.
                            continue;
                        }

                        // get an embded code
                        var id = labelsListItem["ID"];
                        // A label item with an empty "ID" cannot be matched by any later lookup,
                        // all of which compare the "ID" field, so it is deleted and left out of
                        // labelObjects.
                        if (string.IsNullOrEmpty(id))
                        {
                            // if embeded code is empty - remove this item
                            labelsListItem.Delete();
                        }
                        else
                        {
                            // An empty "ParentId" is turned into null below, so a label with no
                            // parent carries ParentId == null. The Add and Move branches test for
                            // exactly that to choose the Labels root as the parent.
                            var parentId = labelsListItem["ParentId"];

                            // fill selected item's fields
                            var selectedItem = new Provider.Logic.MediaObjects.Label
                                                   {
                                                       ID = id,
                                                       FullName = labelsListItem["Full name"],
                                                       Name = labelsListItem["Name"],
                                                       ParentId =
                                                           string.IsNullOrEmpty(parentId) ? null : parentId
                                                   };

                            // Only the ID, Name, Full name and ParentId fields go to the
                            // operations manager; any other field on the label item plays no part
                            // in building the queue.
                            labelObjects.Add(selectedItem);
                        }
                    }

                    // create a list of synchronizing operations
                    this.ExetuteStatus = "Generating of Sync Labels Operations queue is in process...";
                    Log.Info(
                        string.Format(
                            "Generating of Sync Labels Operations queue for the account definition item '{0}' is in process...",
                            this.AccountItem.Name),
                        this);

                    // The returned object is used as a queue: Count is read and Dequeue is called
                    // until it is empty.
                    var operationsList = operationsManager.GetLabelsOperations(labelObjects);

                    // The count is taken once before any dequeuing, so the status text gives the
                    // total. For example, 3 queued operations give "All: 3 operations", and 0
                    // gives "The Queue is empty."
                    var operationsCount = operationsList.Count;
                    this.ExetuteStatus =
                        string.Format(
                            "Generating of Sync Labels Operations Queue is Complete! {0}",
                            operationsCount == 0 ? "The Queue is empty." : string.Format("All: {0} operations", operationsCount));
                    // The format arguments are given in the order queue text then account name,
                    // which matches the placeholders {0} and {1} as written in the string.
                    Log.Info(
                        string.Format(
                            "Generating of Sync Labels  Operations Labels for the account definition item '{1}' is Complete! {0}",
                            operationsCount == 0 ? "The Queue is empty." : string.Format("All: {0} operations", operationsCount),
                        this.AccountItem.Name),
                        this);

                    // An empty queue returns EmptyQueue rather than Success, so the caller can
                    // tell there was nothing to do from a run that changed items.
                    if (operationsCount == 0)
                    {
                        return SyncContentStatus.EmptyQueue;
                    }

                    // Operations run strictly in dequeue order. An Add whose parent is created by
                    // an earlier Add in the same queue relies on that order to find the parent
                    // among the root's descendants.
                    while (operationsList.Count > 0)
                    {
                        // get operation item
                        var operation = operationsList.Dequeue() as LabelOperation;
                        // Anything dequeued that is not a LabelOperation is dropped without a log
                        // entry.
                        if (operation == null)
                        {
                            continue;
                        }

                        // define type of our item
                        switch (operation.Type)
                        {
                            case Operation.OperationType.Add:
                                this.ExetuteStatus = string.Format("Operation 'Create new Label' for the Label '{0}' is in process... ", operation.Label.Name);
                                Log.Info(
                                    string.Format("Operation 'Create new Label' for the object '{0}' for the Label definition item '{1}' is in process...", operation.Label.Name, this.AccountItem.Name),
                                    this);

                                // The label template is resolved again for every Add operation;
                                // the value is not cached between iterations.
                                var labelTemplate = db.GetTemplate("Ooyala/Ooyala Label");

                                // Parent resolution works in this order: a null ParentId means the
                                // Labels root. Otherwise the snapshot is searched by "ID", and
                                // then all descendants of the root are searched. For example, if
                                // label A and its child B are both new, A is added first and B's
                                // parent is found only in the descendant search, since A is not in
                                // the snapshot.
                                Item parentItem = operation.Label.ParentId != null
                                                      ? labelsListItems.Where(m => m["ID"] == operation.Label.ParentId).FirstOrDefault()
                                                        ?? labelsRootItem.Axes.GetDescendants().FirstOrDefault(m => m["ID"] == operation.Label.ParentId)
                                                      : labelsRootItem;

                                // An unresolved parent fails only this operation.
                                if (parentItem == null)
                                {
                                    this.ExetuteStatus = string.Format("Operation 'Create new Label' for the video '{0}' failed!", operation.Label.Name);
                                    Log.Info(
                                    string.Format("Operation 'Create new Label' for the video '{0}' for the account definition item '{1}' failed! An exception is: Parent item is null",
                                    operation.Label.Name, this.AccountItem.Name),
                                    this);
                                    // This break leaves the switch, not the while loop, so
                                    // processing moves on to the next queued operation and the run
                                    // can still end with Success.
                                    break;
                                }
                                
                                // create sitecore item
                                try
                                {
                                    
                                    // The item name is passed through ItemHelper.NameNormalization
                                    // before the item is added, and EditLabelItem then fills the
                                    // new item from the operation's Label.
                                    var labelItem = parentItem.Add(ItemHelper.NameNormalization(operation.Label.Name), labelTemplate);
                                    // If Add returns null without throwing, nothing is edited or
                                    // logged and the loop simply continues.
                                    if (labelItem != null)
                                    {
                                        LabelsManagerHelper.EditLabelItem(labelItem, operation.Label);

                                        this.ExetuteStatus = string.Format("Operation 'Create new Label' for the Label '{0}' is Complete!", operation.Label.Name);
                                        Log.Info(
                                            string.Format("Operation 'Create new Label' for the Label '{0}' for the account definition item '{1}' is Complete!", operation.Label.Name, this.AccountItem.Name),
                                            this);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    this.ExetuteStatus = string.Format("Operation 'Create new Label' for the video '{0}' failed!", operation.Label.Name);
                                    Log.Info(
                                    string.Format("Operation 'Create new Label' for the video '{0}' for the account definition item '{1}' failed! An exception is: {2}",
                                    operation.Label.Name, this.AccountItem.Name, ex),
                                    this);
                                    // An exception while creating a label item ends the whole run
                                    // with Error, and every operation still in the queue is left
                                    // unprocessed.
                                    return SyncContentStatus.Error;
                                }
                                break;

                            case Operation.OperationType.Update:
                                this.ExetuteStatus = string.Format("Operation 'Update Label' for the Label '{0}' is in process... ", operation.Label.Name);
                                Log.Info(
                                    string.Format("Operation 'Update Label' for the Label '{0}' for the account definition item '{1}' is in process...", operation.Label.Name, this.AccountItem.Name),
                                    this);

                                // Updates look only in the snapshot and match on operation.ID, not
                                // on operation.Label.ID, so a label created earlier in this same
                                // run cannot be the target of an update.
                                var labelItemToUpdate = labelsListItems.Where(m => m["ID"] == operation.ID).FirstOrDefault();

                                // A missing target is logged as a failure but does not stop the
                                // loop or change the final status.
                                if (labelItemToUpdate != null)
                                {
                                    // labeling item by operation data
                                    LabelsManagerHelper.EditLabelItem(labelItemToUpdate, operation.Label);

                                    this.ExetuteStatus = string.Format("Operation 'Update Label' for the object '{0}' is Complete!", operation.Label.Name);
                                    Log.Info(
                                        string.Format("Operation 'Update Label' for the object '{0}' for the account definition item '{1}' is Complete!", operation.Label.Name, this.AccountItem.Name),
                                        this);
                                }
                                else
                                {
                                    this.ExetuteStatus = string.Format("Operation 'Update Label' for the object '{0}' failed!", operation.Label.Name);
                                    Log.Info(
                                        string.Format("Operation 'Update Label' for the object '{0}' for the account definition item '{1}' failed! An exception is: Item wasn't found by the specific embed code", operation.Label.Name, this.AccountItem.Name),
                                        this);
                                }

                                break;

                            case Operation.OperationType.Delete:

                                // deleting sitecore item
                                this.ExetuteStatus = string.Format("Operation 'Delete Label' is in process... ");
                                Log.Info(
                                    string.Format("Operation 'Delete Label' for the account definition item '{0}' is in process...", this.AccountItem.Name),
                                    this);

                                // A delete operation with an empty ID does nothing beyond the
                                // in-process status and log line.
                                if (!string.IsNullOrEmpty(operation.ID))
                                {
                                    var item = labelsListItems.Where(m => m["ID"] == operation.ID).FirstOrDefault();

                                    if (item != null)
                                    {
                                        // Deleting the item removes its descendants too, and only
                                        // the snapshot entry with the matching "ID" is deleted
                                        // here.
                                        item.Delete();
                                        this.ExetuteStatus = string.Format("Operation 'Delete Label' is Complete!");
                                        Log.Info(
                                            string.Format("Operation 'Delete Label' for the account definition item '{0}' is Complete!", this.AccountItem.Name),
                                            this);
                                    }
                                    else
                                    {
                                        this.ExetuteStatus = string.Format("Operation 'Delete Label' failed!");
                                        Log.Info(
                                             string.Format("Operation 'Delete Label' for the account definition item '{0}' failed! An exception is: Item wasn't found by the specific embed code", this.AccountItem.Name),
                                             this);
                                    }
                                }
                                break;
                            case Operation.OperationType.Move:

                                this.ExetuteStatus = string.Format("Operation 'DrogTo Label' for the Label '{0}' is in process... ", operation.Label.Name);
                                Log.Info(
                                    string.Format("Operation 'DrogTo Label' for the Label '{0}' for the account definition item '{1}' is in process...", operation.Label.Name, this.AccountItem.Name),
                                    this);

                                // Like updates, moves match on operation.ID against the snapshot
                                // only. If no item matches, the branch ends silently with no
                                // failure logged.
                                var itemToMove = labelsListItems.Where(m => m["ID"] == operation.ID).FirstOrDefault();


                                if (itemToMove != null)
                                {
                                    // labeling item by operation data
                                    LabelsManagerHelper.EditLabelItem(itemToMove, operation.Label);                                                                        

                                    // A move happens only when the current parent's "ID" field
                                    // differs from the new ParentId; otherwise the operation is
                                    // just the field edit above.
                                    if (itemToMove.Parent["ID"] != operation.Label.ParentId)
                                    {
                                        // Unlike the Add branch, the new parent is looked up only
                                        // in the snapshot and not among the root's descendants,
                                        // with a null ParentId again meaning the Labels root.
                                        parentItem = operation.Label.ParentId != null
                                                      ? labelsListItems.Where(m => m["ID"] == operation.Label.ParentId).FirstOrDefault()
                                                      : labelsRootItem;

                                        if (parentItem == null)
                                        {
                                            this.ExetuteStatus = string.Format("Operation 'DrogTo Label' for the Label '{0}' Failed!", operation.Label.Name);
                                            Log.Info(
                                            string.Format("Operation 'DrogTo Label' for the Label '{0}' for the account definition item '{1}' Failed! An exception is: The parent item is null",
                                            operation.Label.Name, this.AccountItem.Name),
                                            this);
                                            // As in the Add branch, this break leaves only the
                                            // switch, and the loop goes on with the next
                                            // operation.
                                            break;
                                        }

                                        try
                                        {
                                            // preparing embed codes to have ability to re-assign them to new parent Label for orpahned videos
                                            LabelsManagerHelper.SyncAssetOnLabelAssigningForMovingLabels(itemToMove, itemToMove.Parent, parentItem);
                                            
                                            itemToMove.MoveTo(parentItem);

                                            this.ExetuteStatus = string.Format("Operation 'DrogTo Label' for the Label '{0}' is Complete!", operation.Label.Name);
                                            Log.Info(
                                                string.Format("Operation 'DrogTo Label' for the Label '{0}' for the account definition item '{1}' is Complete", operation.Label.Name, this.AccountItem.Name),
                                                this);

                                        }
                                        catch (Exception ex)
                                        {
                                            this.ExetuteStatus = string.Format("Operation 'DrogTo Label' for the Label '{0}' Failed!", operation.Label.Name);
                                            Log.Info(
                                            string.Format("Operation 'DrogTo Label' for the Label '{0}' for the account definition item '{1}' Failed! An exception is: {2} ",
                                            operation.Label.Name, this.AccountItem.Name, ex),
                                            this);
                                            // A failure during the move ends the whole run with
                                            // Error, and the rest of the queue is not processed.
                                            return SyncContentStatus.Error;
                                        }

                                    }

                                }



                                // An item that was not found, or whose parent already matches,
                                // reaches here with no status change and no log entry.
                                break;
                        }
                    }

                    // all operations are done!
                    this.ExetuteStatus = "Ooyala - Sytecore Synchronization of Labels is Complete!";
                    // The run reaches this point only when every queued operation was dequeued
                    // without an aborting exception, even if some single operations logged
                    // failures.
                    Log.Info(
                        string.Format("Ooyala - Sytecore Synchronization of Labels is Complete for the account definition item '{0}'!", this.AccountItem.Name), this);
                }
                // everything is OK!
                return SyncContentStatus.Success;
            }
            catch (Exception ex)
            {
                this.ExetuteStatus = "Ooyala - Sytecore Synchronization of Labels Failed!";
                // ExetuteStatus is first set to the short failure text and then replaced by this
                // detailed message with the exception, so the detailed text is what remains
                // visible.
                Log.Info(
                    this.ExetuteStatus =
                    string.Format(
                        "Ooyala - Sytecore Synchronization of Labels Failed for the account definition item '{0}'. An exception is: {1}", 
                        this.AccountItem.Name, 
                        ex), 
                    this);
                // Errors caught here and the early returns above all report the same Error status,
                // so callers can tell them apart only by the status text or the log.
                return SyncContentStatus.Error;
            }
        }

        #endregion
    }
}
