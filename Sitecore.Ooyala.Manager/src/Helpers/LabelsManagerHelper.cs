/*
 * Keeps Ooyala label items under an account in Sitecore and maintains the two-way links between
 * labels and video assets. Each label item lists asset item IDs in its "Assets List" field, and
 * each asset lists label IDs in its "Labels List" field; both are pipe-separated braced IDs.
 * ConvertIDsStringToEmbedCodesList brings the labels' lists into line with one asset's Labels
 * List, and the two Remove…ForAll… methods strip one item's ID from the items on the other side.
 * When a label moves, SyncAssetOnLabelAssigningForMovingLabels starts two threads that walk up the
 * old and new ancestor chains of labels.
 */
namespace Sitecore.Ooyala.Manager.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Sitecore.Data.Items;
    using Sitecore.Diagnostics;
    using Sitecore.SecurityModel;
    using Sitecore.Ooyala.Provider.Logic.MediaObjects;
    using Sitecore.Data;

    // Static helper class for Label Management
    public partial class LabelsManagerHelper : ItemHelper
    {
        /// <summary>
        /// Move label item under the "Labels List" folder of the account
        /// </summary>
        /// <param name="accountItem">accountItem</param>
        /// <param name="labelItem">labelItem</param>
        public static void MoveLabelItemToLabelsList(Item accountItem, Item labelItem)
        {
            // With no label item the method does nothing, and the account is not touched.
            if (labelItem == null)
            {
                return;
            }

            try
            {
                // A label whose parent is another label or a Labels List folder is left where it
                // is, so nested labels keep their place in the hierarchy.
                if (labelItem.Parent != null)
                {
                    // If parent is folder where we want to move finish the method.
                    if (labelItem.Parent.Template.FullName == "Ooyala/Ooyala Label" ||
                        labelItem.Parent.Template.FullName == "Ooyala/Labels List")
                    {
                        return;
                    }
                }

                // Get root labels List folder for specified account
                Item labelsListModelFolderItem = AccountHelper.GetAccountRootItem(accountItem, "Ooyala/Labels List");
                // When the account has no Labels List folder yet, one named "Labels List" is
                // created from the template in the context content database.
                if (labelsListModelFolderItem == null)
                {
                    // Get labels list folder template
                    TemplateItem modelTempalte = Context.ContentDatabase.GetTemplate("Ooyala/Labels List");

                    // Add new labels list folder under the account
                    labelsListModelFolderItem = accountItem.Add("Labels List", modelTempalte);
                }

                // If creating the folder also fails, the label stays where it is.
                if (labelsListModelFolderItem == null)
                {
                    return;
                }

                // Move label item to labels list folder
                labelItem.MoveTo(labelsListModelFolderItem);
            }
            catch (Exception ex)
            {
                // Any failure is logged at Info level with the full exception and then swallowed,
                // so callers get no signal that the move did not happen.
                Log.Info("MoveLabelItemToLabelsList failed : " + ex, new object());
            }
        }

        /// <summary>
        /// Edit label item
        /// </summary>
        /// <param name="labelItem">labelItem</param>
        /// <param name="label">label</param>
        public static void EditLabelItem(Item labelItem, Label label)
        {
            // Copies the label's name, ID, full name and parent ID into the item inside a single
            // BeginEdit/EndEdit pair; the item name is passed through NameNormalization, while the
            // "Name" field keeps the raw name.
            try
            {
                labelItem.Editing.BeginEdit();
                labelItem.Name = NameNormalization(label.Name);
                labelItem["ID"] = label.ID;
                labelItem["Name"] = label.Name;
                labelItem["Full Name"] = label.FullName;
                labelItem["ParentId"] = label.ParentId;

                labelItem.Editing.EndEdit();
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the exception is not rethrown.
                Log.Info("EditMediaItem failed: " + ex.Message, new object());
            }
        }

        /// <summary>
        /// Returns every item at any depth below rootItem that uses the Ooyala Label template, so
        /// nested child labels are included; a null root gives null, not an empty list.
        /// </summary>
        public static List<Item> LabelsList(Item rootItem)
        {
            if (rootItem != null)
            {
                return rootItem.Axes.GetDescendants().Where(label =>
                    label.Template.FullName == "Ooyala/Ooyala Label").ToList();
            }

            // if any thing goes wrong
            return null;
        }

        /// <summary>
        /// Converts assigned label item ids into the list of label IDs and syncs the labels Assets List
        /// </summary>
        /// <param name="item">ooyalaVideoItem</param>
        /// <returns>List of label IDs</returns>
        public static List<string> ConvertIDsStringToEmbedCodesList(Item item)
        {
            // Collects the "ID" field of each assigned label for the return value, and updates the
            // labels' Assets List fields to match as a side effect.
            List<string> labelTitlesList = new List<string>();

            //Converte labels Id to string of Titles
            string assignedLabelsString = item["Labels List"];
            // An empty Labels List splits into one empty string, which the second loop skips.
            string[] assignedLabelIds = assignedLabelsString.Split("|".ToCharArray());
            string idTitle = "ID";
            string labelFullName = "Ooyala/Ooyala Label";

            Item mediaAccountItem = AccountHelper.GetAccountItem(item);
            // The labels folder is found through the account that owns the asset, so only that
            // account's labels are checked in the first pass.
            Item labelRootItem = AccountHelper.GetAccountRootItem(mediaAccountItem, "Ooyala/Labels List");

            // These are the labels whose Assets List already mentions this asset; when the account
            // has no labels folder the list is empty and the first pass does nothing.
            var labelsContainingItemArray = labelRootItem == null ? new List<Item>() : labelRootItem.Axes.GetDescendants().Where(l => l["Assets List"].Contains(item.ID.ToString())).ToList();

            // First pass: removes the asset from labels that are no longer assigned to it.
            foreach (var assetContainingLabelInAssetList in labelsContainingItemArray)
            {
                // The check uses LINQ Contains on the split array, so it needs an exact token
                // match.
                if (!assignedLabelIds.Contains(assetContainingLabelInAssetList.ID.ToString()))
                {
                    // Parent labels also list the assets of their child labels, as the second pass
                    // shows. A parent keeps the asset if a descendant label that lists it is still
                    // assigned. For example, if the asset is assigned to child C of parent P, then
                    // P is not in the assigned IDs but C is, so P is skipped.
                    if (assetContainingLabelInAssetList.HasChildren)
                    {
                        var children = assetContainingLabelInAssetList.Axes.GetDescendants().Where(l => l["Assets List"].Contains(item.ID.ToString())).ToList();

                        if (children.Any(child => assignedLabelIds.Contains(child.ID.ToString())))
                        {
                            continue;
                        }
                    }

                    // Removes one ID without leaving a stray separator. For example, "{A}|{B}|{C}"
                    // becomes "{A}{B}{C}", then "{A}{C}" after {B} is removed, then "{A}|{C}".
                    string extraAssetStr = assetContainingLabelInAssetList["Assets List"].Replace("}|{", "}{").Replace(item.ID.ToString(), string.Empty).Replace("}{", "}|{");
                    assetContainingLabelInAssetList.Editing.BeginEdit();
                    assetContainingLabelInAssetList["Assets List"] = extraAssetStr;
                    assetContainingLabelInAssetList.Editing.EndEdit();
                }
            }

            // Second pass: adds the asset to each assigned label and to that label's label
            // ancestors.
            foreach (string labelIdStr in assignedLabelIds)
            {
                if (string.IsNullOrEmpty(labelIdStr))
                {
                    continue;
                }

                // Each label is looked up in the master database, whatever database the asset item
                // came from.
                Item labelItem = OoyalaManager.Instance.MasterDatabase.GetItem(new ID(labelIdStr));
                if (labelItem == null)
                {
                    continue;
                }

                // Only items with the label template add to the returned list, but any item found
                // by ID still gets its Assets List updated below.
                if (labelItem.Template.FullName == labelFullName)
                {
                    labelTitlesList.Add(labelItem[idTitle]);
                }

                // Add current asset to labels Asset List
                string assetLabelList = labelItem["Assets List"];
                // This substring test keeps the asset from being added twice. Ancestors are only
                // updated when the label itself did not already list the asset.
                if (!assetLabelList.Contains(item.ID.ToString()))
                {
                    // Appends the asset ID in the collapsed form and then restores the separators.
                    // For example, "{A}|{B}" becomes "{A}{B}{X}", then "{A}|{B}|{X}"; an empty
                    // list simply becomes "{X}".
                    assetLabelList = (assetLabelList.Replace("}|{", "}{") + item.ID).Replace("}{", "}|{");

                    labelItem.Editing.BeginEdit();
                    labelItem["Assets List"] = assetLabelList;
                    labelItem.Editing.EndEdit();

                    // Add current asset to all parent labels Asset List
                    var parentLabels = labelItem.Axes.GetAncestors().Where(l => l.Template.FullName == "Ooyala/Ooyala Label");

                    foreach (Item parentLabel in parentLabels)
                    {
                        string parentLabelAssets = parentLabel["Assets List"];
                        if (!parentLabelAssets.Contains(item.ID.ToString()))
                        {
                            parentLabelAssets = (parentLabelAssets.Replace("}|{", "}{") + item.ID).Replace("}{", "}|{");

                            parentLabel.Editing.BeginEdit();
                            parentLabel["Assets List"] = parentLabelAssets;
                            parentLabel.Editing.EndEdit();
                        }
                    }
                }
            }

            return labelTitlesList;
        }

        /// <summary>
        /// Starts the removal and addition on two separate threads and returns without waiting for
        /// either. Each thread gets a two-element array of the moved label and the parent to start
        /// from.
        /// </summary>
        public static void SyncAssetOnLabelAssigningForMovingLabels(Item currentLabel, Item previousParent, Item targetParent)
        {
            Thread removeExtraAssetsInAssetArreyThread = new Thread(RemoveExtraAssetsInAssetArrey);
            Thread addAdditionalAssetsInAssetArreyThread = new Thread(AddAdditionalAssetsInAssetArrey);
            Item[] previousLabels = { currentLabel, previousParent };
            Item[] targetLabels = { currentLabel, targetParent };
            // The two threads use different locks, so the removal from the old chain and the
            // addition to the new chain can run at the same time.
            removeExtraAssetsInAssetArreyThread.Start(previousLabels);
            addAdditionalAssetsInAssetArreyThread.Start(targetLabels);
        }

        /// <summary>
        /// For each asset that the label lists, removes the label's ID from that asset's Labels
        /// List, using the same collapse, remove and restore steps on the separators.
        /// </summary>
        public static void RemoveLabelIdFromLabelListForAllAssets(Item labelItem)
        {
            try
            {
                string assetList = labelItem["Assets List"];
                if (string.IsNullOrEmpty(assetList))
                {
                    return;
                }

                // Guid.TryParse accepts the braced form, and tokens that do not parse, such as an
                // empty string, are skipped.
                string[] assetIDs = assetList.Split(new char[] { '|' });
                foreach (string assetId in assetIDs)
                {
                    Guid assetGuid;

                    if (!Guid.TryParse(assetId, out assetGuid))
                    {
                        continue;
                    }

                    Item item = OoyalaManager.Instance.MasterDatabase.GetItem(new ID(assetGuid));
                    if (item == null)
                    {
                        continue;
                    }

                    string labelsList = item["Labels List"];
                    // Each asset is edited in its own try block, and a failed edit is cancelled,
                    // so one bad asset does not stop the rest of the loop.
                    try
                    {
                        item.Editing.BeginEdit();
                        item["Labels List"] = labelsList.Replace("}|{", "}{").Replace(labelItem.ID.ToString(), string.Empty).Replace("}{", "}|{");

                        item.Editing.EndEdit();
                    }
                    catch (Exception exception)
                    {
                        item.Editing.CancelEdit();
                        Log.Info("Removing asset Id from asset list failed. En Exception is:" + exception.Message, new object());
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures outside the per-asset edit, such as reading the label's field, end the
                // whole method, are logged, and are swallowed.
                Log.Info("Removing asset Id from asset list failed. En Exception is:" + ex.Message, new object());
            }
        }

        /// <summary>
        /// Mirrors RemoveLabelIdFromLabelListForAllAssets: for each label that the asset lists,
        /// removes the asset's ID from that label's Assets List in the master database.
        /// </summary>
        public static void RemoveAssetIdFromAssetListForAllLabels(Item assetItem)
        {
            try
            {
                string labelsList = assetItem["Labels List"];
                if (string.IsNullOrEmpty(labelsList))
                {
                    return;
                }

                string[] labelIDs = labelsList.Split(new char[] { '|' });
                foreach (string labelId in labelIDs)
                {
                    Guid labelGuid;

                    // Tokens that are not GUIDs, including an empty token from a trailing
                    // separator, are skipped.
                    if (!Guid.TryParse(labelId, out labelGuid))
                    {
                        continue;
                    }

                    Item item = OoyalaManager.Instance.MasterDatabase.GetItem(new ID(labelGuid));
                    if (item == null)
                    {
                        continue;
                    }

                    string assetList = item["Assets List"];
                    try
                    {
                        item.Editing.BeginEdit();
                        item["Assets List"] = assetList.Replace("}|{", "}{").Replace(assetItem.ID.ToString(), string.Empty).Replace("}{", "}|{");

                        item.Editing.EndEdit();
                    }
                    catch (Exception exception)
                    {
                        item.Editing.CancelEdit();
                        Log.Info("Removing asset Id from asset list failed. En Exception is:" + exception.Message, new object());
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Info("Removing asset Id from asset list failed. En Exception is:" + ex.Message, new object());
            }
        }

        /// <summary>
        /// Thread entry point, which takes an object so it can be passed to Thread.Start. The array
        /// holds the moved label at index 0 and the label to update at index 1.
        /// </summary>
        private static void AddAdditionalAssetsInAssetArrey(object labels)
        {
            try
            {
                // addLock lets only one addition run at a time across threads.
                lock (addLock)
                {
                    // Field writes in this block run with Sitecore security checks disabled.
                    using (new SecurityDisabler())
                    {
                        Item[] labelItemsArray = labels as Item[];
                        if (labelItemsArray == null || labelItemsArray.Length == 0)
                        {
                            return;
                        }

                        Item currentLabelItem = labelItemsArray[0];
                        Item targetParent = labelItemsArray[1];

                        if (currentLabelItem == null || targetParent == null)
                        {
                            return;
                        }

                        // A label with no assets has nothing to add, so the walk up the chain
                        // stops here.
                        string currentLabelAssets = currentLabelItem["Assets List"];
                        if (string.IsNullOrEmpty(currentLabelAssets))
                        {
                            return;
                        }

                        string targetParentAssets = targetParent["Assets List"];

                        string[] currentLabelAssetsArray = currentLabelAssets.Split(new char[] { '|' });
                        // An asset counts as extra when its token is not found as a substring of
                        // the target's current list.
                        string[] extraAssets = currentLabelAssetsArray.Where(label => !targetParentAssets.Contains(label)).ToArray();

                        // Extra IDs are appended in the collapsed form, and then the separators
                        // are put back, as in the second pass of ConvertIDsStringToEmbedCodesList.
                        targetParentAssets = targetParentAssets.Replace("}|{", "}{");
                        foreach (string extraAsset in extraAssets)
                        {
                            targetParentAssets += extraAsset;
                        }

                        targetParentAssets = targetParentAssets.Replace("}{", "}|{");

                        try
                        {
                            targetParent.Editing.BeginEdit();
                            targetParent["Assets List"] = targetParentAssets;
                            targetParent.Editing.EndEdit();
                        }
                        catch
                        {
                            // A failed edit is cancelled, but the walk still continues to the next
                            // ancestor.
                            targetParent.Editing.CancelEdit();
                        }

                        // The climb ends at the first parent that is not a label. For example, if
                        // label L moves under P and P sits under label Q inside the Labels List
                        // folder, P and Q are updated and the folder is not.
                        if (targetParent.Parent == null || targetParent.Parent.Template.FullName != "Ooyala/Ooyala Label")
                        {
                            return;
                        }

                        Item[] nextLabels = { currentLabelItem, targetParent.Parent };

                        // This recursive call takes addLock again on the same thread; C# lock is
                        // reentrant, so it does not block.
                        AddAdditionalAssetsInAssetArrey(nextLabels);
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Info(exception.Message, new object());
            }
        }

        /// <summary>
        /// The mirror of AddAdditionalAssetsInAssetArrey: takes the videos of the moved label out of
        /// the Assets List of its previous parent and of every label ancestor above it.
        /// </summary>
        public static void RemoveExtraAssetsInAssetArrey(object labels)
        {
            try
            {
                // removeLock lets only one removal run at a time across threads.
                lock (removeLock)
                {
                    // As in the addition, writes here run with security checks disabled.
                    using (new SecurityDisabler())
                    {
                        Item[] labelItemsArray = labels as Item[];
                        if (labelItemsArray == null || labelItemsArray.Length == 0)
                        {
                            return;
                        }

                        Item currentLabelItem = labelItemsArray[0];
                        Item previousParent = labelItemsArray[1];

                        if (currentLabelItem == null || previousParent == null)
                        {
                            return;
                        }

                        string currentLabelAssets = currentLabelItem["Assets List"];
                        if (string.IsNullOrEmpty(currentLabelAssets))
                        {
                            return;
                        }

                        // Each of the moved label's asset IDs is removed from the previous
                        // parent's list, whether or not another child of that parent also lists
                        // the asset.
                        string previousParentAssets = previousParent["Assets List"].Replace("}|{", "}{");
                        foreach (string extraAsset in currentLabelAssets.Split(new char[] { '|' }))
                        {
                            previousParentAssets = previousParentAssets.Replace(extraAsset, string.Empty);
                        }

                        previousParentAssets = previousParentAssets.Replace("}{", "}|{");

                        try
                        {
                            previousParent.Editing.BeginEdit();
                            previousParent["Assets List"] = previousParentAssets;
                            previousParent.Editing.EndEdit();
                        }
                        catch
                        {
                            previousParent.Editing.CancelEdit();
                        }

                        // The same climb as in the addition, applied to the old ancestor chain.
                        // The recursive call takes removeLock again on the same thread, which does
                        // not block.
                        if (previousParent.Parent == null || previousParent.Parent.Template.FullName != "Ooyala/Ooyala Label")
                        {
                            return;
                        }

                        Item[] nextLabels = { currentLabelItem, previousParent.Parent };
                        RemoveExtraAssetsInAssetArrey(nextLabels);
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Info(exception.Message, new object());
            }
        }

        /// <summary>
        /// Reads the raw Assets List field of the given item.
        /// </summary>
        private static string GetAssetListFromItem(Item t)
        {
            return t["Assets List"];
        }

        /// <summary>
        /// removeLock serializes removal threads and addLock serializes addition threads; because
        /// these are separate locks, an addition and a removal can run at the same time.
        /// </summary>
        private static object removeLock = new object();
        private static object addLock = new object();
    }
}
