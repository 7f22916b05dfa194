using System;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.Linq;
using System.Threading;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.Provider.Logic;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Managers;
using Sitecore.SecurityModel;

namespace Sitecore.Ooyala.Labels
{
    /// <summary>
    /// The class is used to manipulate a Ooyala Labels. 
    /// </summary>
    public partial class LabelProvider : ProviderBase
    {
        /// <summary>
        /// The method is used to move the label item under the account's labels list if the label doesn't reside inside a labels list item, or another label item
        /// </summary>
        /// <param name="accountItem">The accound to which label belongs.</param>
        /// <param name="labelItem">The corresponding label item.</param>
        public virtual void MoveLabelItemToLabelsList(Item accountItem, Item labelItem)
        {
            // A null label is ignored, so callers may pass the result of a lookup without checking
            // it.
            if (labelItem == null)
            {
                return;
            }

            try
            {
                // A label already nested under another label or inside a labels list stays where
                // it is; only stray labels are moved.
                if (labelItem.Parent != null)
                {
                    if (labelItem.Parent.TemplateID == Templates.Label.TemplateID
                        || labelItem.Parent.TemplateID == Templates.LabelList.TemplateID)
                    {
                        return;
                    }
                }

                // The account root is looked up by the labels list template, and a "Labels List" item
                // is created under the account when none is found.
                var resourcesItem = AccountHelper.GetAccountRootItem(accountItem, Templates.LabelList.TemplateID);
                if (resourcesItem == null)
                {
                    var labelListTemplateItem = Database.Master.GetTemplate(Templates.LabelList.TemplateID);
                    resourcesItem = accountItem.Add("Labels List", labelListTemplateItem);
                }

                // Adding the list item can still yield null, in which case the label is left in
                // place.
                if (resourcesItem == null)
                {
                    return;
                }

                labelItem.MoveTo(resourcesItem);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so a label can stay outside the list without the
                // caller knowing.
                Log.Info("MoveLabelItemToLabelsList failed : " + ex, new object());
            }
        }

        /// <summary>
        /// The method is used to update a label item from an Ooyala label.
        /// </summary>
        /// <param name="labelItem">The corresponding label item to be edited.</param>
        /// <param name="label">The Ooyala label.</param>
        public virtual void EditLabelItem(Item labelItem, Label label)
        {
            try
            {
                // The item name is run through ProposeValidItemName because a label name may hold
                // characters an item name cannot.
                labelItem.Editing.BeginEdit();

                labelItem.Name = ItemUtil.ProposeValidItemName(label.Name);
                labelItem[Templates.Label.ID] = label.ID;
                labelItem[Templates.Label.Name] = label.Name;
                labelItem[Templates.Label.FullName] = label.FullName;
                labelItem[Templates.Label.ParentId] = label.ParentId;
                labelItem.Editing.EndEdit();
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, which leaves the item unchanged or partly
                // edited.
                Log.Info("EditMediaItem failed: " + ex.Message, new object());
            }
        }

        /// <summary>
        /// The method is used to return a list of labels from given rootItem
        /// </summary>
        /// <param name="rootItem">The item under which the labels in question resides.</param>
        /// <returns> a list of labels items.</returns>
        public virtual List<Item> LabelsList(Item rootItem)
        {
            if (rootItem != null)
            {
                // Returns every label at any depth under the root, not just direct children; a
                // null root gives null rather than an empty list.
                return rootItem.Axes.GetDescendants().Where(label => label.TemplateID == Templates.Label.TemplateID).ToList();
            }

            return null;
        }

        /// <summary>
        /// The method is used to convert the IDs of the labels to a list of embed codes.
        /// </summary>
        /// <param name="item">video item</param>
        /// <returns> a list of embed codes.</returns>
        public virtual List<string> ConvertIDsStringToEmbedCodesList(Item item)
        {
            // Keeps both sides of the link in step: a label's asset list and the video's label
            // list. It returns the service label IDs for the labels the video carries.
            var result = new List<string>();
            var assignedLabels = item[Templates.MediaElement.LabelsList];
            var assignedLabelIds = assignedLabels.Split("|".ToCharArray());
            var accountItem = AccountHelper.GetAccountItem(item);
            var accountRootLabels = AccountHelper.GetAccountRootItem(accountItem, Templates.LabelList.TemplateID);

            // Labels whose asset list already holds this video; a plain substring match on the
            // video's ID text decides membership.
            var currentlyAssignedLabels = accountRootLabels == null ? new List<Item>() : accountRootLabels.Axes.GetDescendants().Where(l =>
                l[Templates.Label.AssetsList].Contains(item.ID.ToString())).ToList();

            foreach (var currentlyAssignedLabel in currentlyAssignedLabels)
            {
                if (!assignedLabelIds.Contains(currentlyAssignedLabel.ID.ToString()))
                {
                    //Check if any children is assigned to the current item; if so, this label should'nt be unassigned from the current asset
                    if (currentlyAssignedLabel.HasChildren)
                    {
                        var children = currentlyAssignedLabel.Axes.GetDescendants().Where(l =>
                            l[Templates.Label.AssetsList].Contains(item.ID.ToString())).ToList();

                        if (children.Any(child => assignedLabelIds.Contains(child.ID.ToString())))
                        {
                            continue;
                        }
                    }

                    // The "|" separators are first collapsed to "}{" so that removing one ID
                    // leaves no doubled or dangling separator. For example "{A}|{B}|{C}" minus B
                    // becomes "{A}{C}" and then "{A}|{C}".
                    var newAssetIds = currentlyAssignedLabel[Templates.Label.AssetsList].Replace("}|{", "}{")
                        .Replace(item.ID.ToString(), string.Empty).Replace("}{", "}|{");

                    currentlyAssignedLabel.Editing.BeginEdit();
                    currentlyAssignedLabel[Templates.Label.AssetsList] = newAssetIds;
                    currentlyAssignedLabel.Editing.EndEdit();
                }
            }

            // Empty entries come from an empty field or a trailing separator and are skipped.
            foreach (var id in assignedLabelIds)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    var labelItem = Database.Master.GetItem(new ID(id));

                    if (labelItem != null)
                    {
                        // Only label items add to the result, but every item found still gets the
                        // video added to its asset list.
                        if (labelItem.TemplateID == Templates.Label.TemplateID)
                        {
                            result.Add(labelItem["ID"]);
                        }

                        var assignedAssests = labelItem[Templates.Label.AssetsList];

                        if (!assignedAssests.Contains(item.ID.ToString()))
                        {
                            // The video ID is appended and the separators are restored in one
                            // pass, e.g. "{A}" plus B becomes "{A}{B}" and then "{A}|{B}".
                            assignedAssests = assignedAssests.Replace("}|{", "}{") + item.ID;
                            assignedAssests = assignedAssests.Replace("}{", "}|{");
                            labelItem.Editing.BeginEdit();
                            labelItem[Templates.Label.AssetsList] = assignedAssests;
                            labelItem.Editing.EndEdit();
                            // Ancestor labels get the video as well, so a parent's asset list
                            // always covers the assets of its children.
                            var parentLabels = labelItem.Axes.GetAncestors().Where(l => l.TemplateID == Templates.Label.TemplateID);
                            foreach (var parentLabel in parentLabels)
                            {
                                var currentAssets = parentLabel[Templates.Label.AssetsList];

                                if (!currentAssets.Contains(item.ID.ToString()))
                                {
                                    var targetAssets = currentAssets.Replace("}|{", "}{") + item.ID;
                                    targetAssets = targetAssets.Replace("}{", "}|{");

                                    parentLabel.Editing.BeginEdit();
                                    parentLabel[Templates.Label.AssetsList] = targetAssets;
                                    parentLabel.Editing.EndEdit();
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The method is used to sync the Assets arrays under labels when label have been moved under another label.
        /// </summary>
        /// <param name="currentLabel">The label item that has been moved.</param>
        /// <param name="previousParent">The previous label parent.</param>
        /// <param name="targetParent">The new label parent.</param>
        public virtual void SyncAssetOnLabelAssigningForMovingLabels(Item currentLabel, Item previousParent, Item targetParent)
        {
            // Removal from the old parent and addition to the new one run on two separate threads
            // with no join, so this returns before either finishes and the two may overlap.
            var removeAssetsArrayThreat = new Thread(RemoveExtraAssetsInAssetArrey);
            var addAssetToArrayThread = new Thread(AddAdditionalAssetsInAssetArrey);
            var removeArgs = new[] { currentLabel, previousParent };
            var addArgs = new[] { currentLabel, targetParent };
            removeAssetsArrayThreat.Start(removeArgs);
            addAssetToArrayThread.Start(addArgs);
        }

        /// <summary>
        /// The method is used to remove the current label from Label List of the all assets in sitecore is having this label
        /// </summary>
        /// <param name="labelItem">The corresponding label.</param>
        public virtual void RemoveLabelIdFromLabelListForAllAssets(Item labelItem)
        {
            try
            {
                // The label's asset list is read here; each entry names a video whose label list
                // must drop this label.
                string assetList = labelItem[Templates.Label.AssetsList];

                if (string.IsNullOrEmpty(assetList))
                {
                    return;
                }

                var assets = assetList.Split(new[] { '|' });

                foreach (var assetStr in assets)
                {
                    // Entries that are not GUIDs, such as empty ones, are skipped.
                    if (Guid.TryParse(assetStr, out Guid assetId))
                    {
                        var assetItem = Database.Master.GetItem(new ID(assetId));
                        if (assetItem != null)
                        {
                            var labelList = assetItem[Templates.MediaElement.LabelsList];
                            try
                            {
                                assetItem.Editing.BeginEdit();
                                assetItem[Templates.MediaElement.LabelsList] = labelList.Replace("}|{", "}{").Replace(labelItem.ID.ToString(), string.Empty).Replace("}{", "}|{");
                                assetItem.Editing.EndEdit();
                            }
                            catch (Exception ex)
                            {
                                // A failed edit on one asset is cancelled and logged, and the loop
                                // carries on with the remaining assets.
                                assetItem.Editing.CancelEdit();
                                Log.Info("Removing asset Id from asset list failed. En Exception is:" + ex.Message, new object());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Info("Removing asset Id from asset list failed. En Exception is:" + ex.Message, new object());
            }
        }

        /// <summary>
        /// The method is used to remove the current asset(Id) from sub labels in the label list.
        /// </summary>
        /// <param name="assetItem">The current asset.</param>
        public virtual void RemoveAssetIdFromAssetListForAllLabels(Item assetItem)
        {
            try
            {
                // The reverse of the method above: this label list names the labels whose asset
                // lists must drop this video.
                string labelsList = assetItem[Templates.MediaElement.LabelsList];

                if (string.IsNullOrEmpty(labelsList))
                {
                    return;
                }

                var labels = labelsList.Split(new[] { '|' });

                foreach (var labelStr in labels)
                {
                    if (Guid.TryParse(labelStr, out Guid labelGuid))
                    {
                        var labelItem = Database.Master.GetItem(new ID(labelGuid));
                        if (labelItem != null)
                        {
                            var assetList = labelItem[Templates.Label.AssetsList];
                            try
                            {
                                labelItem.Editing.BeginEdit();
                                labelItem[Templates.Label.AssetsList] = assetList.Replace("}|{", "}{").Replace(assetItem.ID.ToString(), string.Empty).Replace("}{", "}|{");
                                labelItem.Editing.EndEdit();
                            }
                            catch (Exception ex)
                            {
                                labelItem.Editing.CancelEdit();
                                Log.Info("Removing asset Id from asset list failed. En Exception is:" + ex.Message, new object());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Info("Removing asset Id from asset list failed. En Exception is:" + ex.Message, new object());
            }
        }

        /// <summary>
        /// The method is used to iterate through the label hierarchy (if there is one) and add assets (Ids) that label is not having yet.
        /// </summary>
        /// <param name="labels">The parameters that are sent to workerThread.</param>
        protected virtual void AddAdditionalAssetsInAssetArrey(object labels)
        {
            try
            {
                using (new SecurityDisabler())
                {
                    // The thread start passes an object, so the pair arrives as an Item[] of
                    // {moved label, target}.
                    var labelsArray = labels as Item[];
                    if (labelsArray == null || labelsArray.Length == 0)
                    {
                        return;
                    }

                    var currentLabelItem = labelsArray[0];
                    var targetLabelItem = labelsArray[1];

                    if (currentLabelItem == null || targetLabelItem == null)
                    {
                        return;
                    }

                    var currentLabelAssets = currentLabelItem[Templates.Label.AssetsList];

                    if (string.IsNullOrEmpty(currentLabelAssets))
                    {
                        return;
                    }

                    var currentLabelAssetsArray = currentLabelAssets.Split(new[] { '|' });

                    var targetParentAssets = targetLabelItem[Templates.Label.AssetsList];

                    // Assets missing from the target are found by substring match against its raw
                    // field text.
                    var extraAssets = currentLabelAssetsArray.Where(label => !targetParentAssets.Contains(label)).ToArray();

                    targetParentAssets = targetParentAssets.Replace("}|{", "}{");
                    foreach (var extraAsset in extraAssets)
                    {
                        targetParentAssets += extraAsset;
                    }

                    targetParentAssets = targetParentAssets.Replace("}{", "}|{");
                    try
                    {
                        targetLabelItem.Editing.BeginEdit();
                        targetLabelItem[Templates.Label.AssetsList] = targetParentAssets;
                        targetLabelItem.Editing.EndEdit();
                    }
                    catch
                    {
                        targetLabelItem.Editing.CancelEdit();
                    }

                    // Recursion climbs while the parent is a label, so every label ancestor gets
                    // the assets too.
                    if (targetLabelItem.Parent == null || targetLabelItem.Parent.TemplateID != Templates.Label.TemplateID)
                    {
                        return;
                    }

                    var arParams = new[] { currentLabelItem, targetLabelItem.Parent };

                    // Each step reads the target's parent fresh from the item, so the walk follows
                    // the tree as it stands at that moment.
                    AddAdditionalAssetsInAssetArrey(arParams);
                }
            }
            catch (Exception ex)
            {
                Log.Info(ex.Message, new object());
            }
        }

        /// <summary>
        /// Creates label item under Account/Resourses/Labels
        /// </summary>
        /// <param name="labelItem">The label item</param>
        /// <returns>ID of the newly created label, returns empty string otherwise</returns>
        public virtual string Create(Item labelItem)
        {
            try
            {
                if (labelItem != null)
                {
                    var accountItem = AccountHelper.GetAccountItem(labelItem);

                    var mediaManager = new MediaManager
                    {
                        Account =
                            new Account(accountItem[Templates.Account.ApiKey], accountItem[Templates.Account.ApiSecret])
                    };

                    var parenTemplateId = labelItem.Parent?.TemplateID;
                    var parentItem = labelItem.Parent;

                    Label result;
                    // A label whose parent is a label is created as a child of the parent's
                    // service label ID; otherwise it is created at top level.
                    if (parenTemplateId != null && parentItem.TemplateID == Templates.Label.TemplateID)
                    {
                        result = mediaManager.CreateLabel(labelItem.Name, parentItem["ID"]);
                    }
                    else
                    {
                        result = mediaManager.CreateLabel(labelItem.Name);
                    }

                    if (result != null)
                    {
                        this.EditLabelItem(labelItem, result);

                        // Labels under a player list are edited but not moved; the ID is
                        // returned either way.
                        if (labelItem.Parent.TemplateID != Templates.PlayerList.TemplateID)
                        {
                            this.MoveLabelItemToLabelsList(accountItem, labelItem);
                            
                            // Asks the content editor client to refresh the label's new parent so
                            // the move shows up.
                            var script = $"item:refreshchildren(id={labelItem.Parent.ID})";

                            Sitecore.Context.ClientPage.SendMessage(this, script);
                        }

                        return result.ID;
                    }
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                Log.Info("CreateMediaPlayer failed. An exception is: " + ex.Message, this);
                return string.Empty;
            }
        }

        /// <summary>
        /// Edits label on Ooyala side and related label item under Account/Resourses/Labels folder in Sitecore
        /// </summary>
        /// <param name="labelItem">The label item</param>
        /// <returns>True in case of successful editing on Ooyala side, False otherwise</returns>
        public virtual bool Edit(Item labelItem)
        {
            try
            {
                var labelId = labelItem[Templates.Label.ID];
                if (!string.IsNullOrEmpty(labelId))
                {
                    // Only labels that already have a service ID are renamed remotely; one without
                    // an ID still returns true.
                    Label editedLabel = this.GetMediaManager(labelItem).ModifyLabel(labelId, labelItem[Templates.Label.Name]);
                    this.EditLabelItem(labelItem, editedLabel);
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Info("Edit media Player failed. An exception is: " + ex.Message, this);
                return false;
            }
        }

        /// <summary>
        /// Move label under another label/labels list in Ooyala and in Sitecore respectfully
        /// </summary>
        /// <param name="labelItem">The label item</param>
        /// <param name="targetItem">The target label item to move to</param>
        /// <returns>True in case of successful editing on Ooyala side, False otherwise</returns>
        public virtual bool MoveLabel(Item labelItem, Item targetItem)
        {
            try
            {
                var labelId = labelItem[Templates.Label.ID];
                var targetItemId = targetItem["ID"];

                // A service parent ID is sent only when the target is a label with a non-empty ID;
                // null moves the label to top level.
                var targetItemParentLabelId = targetItem.TemplateID == Templates.Label.TemplateID ? 
                                        (string.IsNullOrEmpty(targetItemId) ? null : targetItemId) : null;

                if (!string.IsNullOrEmpty(labelId))
                {
                    Label editedLabel = this.GetMediaManager(labelItem).MoveLabel(labelId, targetItemParentLabelId);
                    this.EditLabelItem(labelItem, editedLabel);
                }

                // Asset lists are synced from the label's current parent, so this runs before the
                // item itself is moved.
                this.SyncAssetOnLabelAssigningForMovingLabels(labelItem, labelItem.Parent, targetItem);

                return true;
            }
            catch (Exception ex)
            {
                Log.Info("Edit media Player failed. An exception is: " + ex.Message, this);
                return false;
            }
        }

        /// <summary>
        /// Deletes label item under Account/Resourses/Labels folder in Sitecore and the corresponding label in Ooyala Cloud
        /// </summary>
        /// <param name="labelItem">The label item</param>
        /// <returns>True in case of successful deletion on Ooyala side, False otherwise</returns>
        public virtual bool Delete(Item labelItem)
        {
            try
            {
                string labelId = labelItem[Templates.Label.ID];
                // The return value only reports the remote delete; the item is not touched here.
                this.GetMediaManager(labelItem).DeleteLabel(labelId);
                return true;
            }
            catch (Exception ex)
            {
                Log.Info("Delete Label failed. An exception is: " + ex.Message, this);
                return false;
            }
        }

        /// <summary>
        /// Gets a Ooyala account for a given item. It knows which account are you trying to work with!
        /// </summary>
        /// <param name="labelItem">Label item of an account you want to manipulate</param>
        /// <returns>MediaManager instance</returns>
        protected virtual MediaManager GetMediaManager(Item labelItem)
        {
            // The API key and secret come from the account item above the given item.
            var accountItem = AccountHelper.GetAccountItem(labelItem);

            return new MediaManager
            {
                Account =
                    new Account(accountItem[Templates.Account.ApiKey], accountItem[Templates.Account.ApiSecret])
            };
        }
    }
}
