/*
 * Brings the items under an account's media content child in line with the remote media list for
 * that account. Synchronize finds or creates that child and removes channel and video items that
 * have no embed code. It hands the remaining embed codes and update times to OperationsManager,
 * which returns a queue of add, update and delete operations. The queue is drained in order, and
 * empty bucket folders are removed at the end. ExetuteStatus is overwritten at each step to show
 * progress, and the returned SyncContentStatus reports success, an empty queue or an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Manager.AccountManagers.MediaContent.UploadVideo;
using Sitecore.Ooyala.Manager.Enums;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Logic.Synchronization;
using Sitecore.Ooyala.Provider.Managers;
using Sitecore.Ooyala.Manager.Validators;
using Sitecore.Security.Accounts;
using Sitecore.SecurityModel;
using Sitecore.StringExtensions;

namespace Sitecore.Ooyala.Manager.AccountManagers.MediaContent
{
  using Sitecore.Ooyala.Manager.Constants;

  public class SyncAssetsExecuter : SyncExetuter
  {
    /// <summary>
    /// Stores the account definition item that Synchronize works on; nothing is checked here.
    /// </summary>
    public SyncAssetsExecuter(Item accountItem)
    {
      AccountItem = accountItem;
    }

    /// <summary>
    /// This function sync assets
    /// <returns>SyncContentStatus</returns>
    /// </summary>
    public override SyncContentStatus Synchronize()
    {
      // Any exception that no inner handler catches ends the run with Error, including one from
      // SingleOrDefault below, and item changes already made stay in place.
      try
      {
        Item mediaContentItem;

        // Security is disabled for the whole run, so reading, creating and deleting items is not
        // limited by the current user's rights.
        using (new SecurityDisabler())
        {
          Log.Info(ExetuteStatus = "Ooyala - Sytecore Synchronization of Assets has been started for the account definition item '{0}'".FormatWith(AccountItem.Name), this);

          if (!AccountItemValidator.VerifyItemIsNotNullOrEmpty(AccountItem))
          {
            ExetuteStatus = "Ooyala - Sytecore Synchronization of Assets has been stopped! The Account Definition Item has no children item!";
            Log.Info("Ooyala - Sytecore Synchronization of Assets has been stopped for the account definition item '{0}'! The Account Definition Item has no children item! ".FormatWith(AccountItem.Name), this);
            return SyncContentStatus.Error;
          }

          // SingleOrDefault yields null when no child has the media content template and throws
          // when two or more do; the outer catch reports that as Error.
          mediaContentItem = AccountItem.Children.Where(ri => ri.Template.FullName == OoyalaConstants.MediaContentTemplateFullName).SingleOrDefault();

          // Templates for new items always come from the master database held by OoyalaManager,
          // whatever database the account item came from.
          Database db = OoyalaManager.Instance.MasterDatabase;
          if (mediaContentItem == null)
          {
            var template = db.GetTemplate(OoyalaConstants.MediaContentTemplateFullName);
            // A missing media content child is created under the fixed name 'Media Content'. The
            // second null check covers a template lookup or Add that returns null.
            mediaContentItem = AccountItem.Add("Media Content", template);
          }

          if (mediaContentItem == null)
          {
            ExetuteStatus = "Ooyala - Sytecore Synchronization of Assets has been stopped because Media Root item is null";
            Log.Info("Ooyala - Sytecore Synchronization of Assets for the account definition item '{0}' has been stopped because Media Root item is null".FormatWith(AccountItem.Name), this);
            return SyncContentStatus.Error;
          }

          var operationsManager = new OperationsManager { Account = Account };
          var mediaManager = new MediaManager { Account = Account };
          var mediaListCarcass = new MediaListCarcass();
          // The list is a snapshot taken before the pruning below, and the Update and Delete cases
          // later search this same list by embed code.
          var itemsList = GetItemsList(mediaContentItem);
          foreach (Item mediaItem in itemsList)
          {
            // Items removed together with a deleted ancestor are no longer in the database.
            if (mediaItem.Database.GetItem(mediaItem.ID) == null)
            {
              continue;
            }

            DateTime updatedAt;
            // When the field is empty or cannot be parsed, TryParse leaves updatedAt at
            // DateTime.MinValue, so such items still enter the list.
            DateTime.TryParse(mediaItem["UpdatedAt"], out updatedAt);
            var embed = mediaItem[OoyalaConstants.Names.MediaFields.EmbedCode];
            // Only items with an embed code go into the comparison list. A video with no embed
            // code stays while the upload manager holds a status for it that is not canceled. A
            // channel with no embed code is always deleted.
            if (!string.IsNullOrEmpty(embed))
            {
              mediaListCarcass.Add(new CarcassElement(mediaItem[OoyalaConstants.Names.MediaFields.EmbedCode], updatedAt));
            }
            else if (mediaItem.Template.FullName == OoyalaConstants.VideoTemplateFullName)
            {
              var uploadVideoStatus = VideoUploadManager.UploadVideoStatuses.GetStatus(mediaItem.ID.Guid);
              if (uploadVideoStatus == null || uploadVideoStatus.IsCanceled)
              {
                mediaItem.Delete();
              }
            }
            else
            {
              mediaItem.Delete();
            }
          }

          ExetuteStatus = "Generating of Sync Assets Operations queue is in process...";
          Log.Info("Generating of Sync Assets Operations queue for the account definition item '{0}' is in process...".FormatWith(AccountItem.Name), this);
          // The operations come back as a queue, and its count is read once here for the status
          // text and the empty check.
          var opsList = operationsManager.GetMediaOperations(mediaListCarcass);
          var itemsToDo = opsList.Count;

          ExetuteStatus = "Generating of Sync Assets Operations Queue is Complete! {0}".FormatWith(itemsToDo == 0 ? "The Queue is empty." : "All: {0} operations".FormatWith(itemsToDo));
          Log.Info("Generating of Sync Assets  Operations Queue for the account definition item '{1}' is Complete! {0}".FormatWith(itemsToDo == 0 ? "The Queue is empty." : "All: {0} operations".FormatWith(itemsToDo), AccountItem.Name), this);
          // An empty queue returns at once, so the empty-bucket cleanup at the end does not run on
          // this path.
          if (itemsToDo == 0)
          {
            return SyncContentStatus.EmptyQueue;
          }

          while (opsList.Count > 0)
          {
            var op = opsList.Dequeue() as MediaOperation;
            if (op == null)
              continue;

            switch (op.Type)
            {
              case Operation.OperationType.Add:
                {
                  var normName = ItemHelper.NameNormalization(op.MediaObject.Name);
                  ExetuteStatus = "Operation 'Create new Asset' for the object '{0}' is in process... ".FormatWith(op.MediaObject.Name);
                  Log.Info("Operation 'Create new Asset' for the object '{0}' for the account definition item '{1}' is in process...".FormatWith(op.MediaObject.Name, AccountItem.Name), this);

                  // The type test is exact, so an object of a class derived from Channel or Video
                  // matches neither branch and reaches the break below without creating an item.
                  if (op.MediaObject.GetType() == typeof(Channel))
                  {
                    var template = db.GetTemplate(OoyalaConstants.ChannelTemplateFullName);
                    Item newItem;
                    // A failure while adding the item ends the whole run with Error, and the rest
                    // of the queue is not processed.
                    try
                    {
                      newItem = mediaContentItem.Add(normName, template);

                      if (newItem != null)
                      {
                        ExetuteStatus = "Operation 'Create new Asset' for the channel '{0}' is Complete!".FormatWith(op.MediaObject.Name);
                        Log.Info("Operation 'Create new Asset' for the channel '{0}' for the account definition item '{1}' is Complete!".FormatWith(op.MediaObject.Name, AccountItem.Name), this);
                      }

                    }
                    catch (Exception ex)
                    {
                      ExetuteStatus = "Operation 'Create new Asset' for the channel '{0}' failed!".FormatWith(op.MediaObject.Name);
                      Log.Info("Operation 'Create new Asset' for the channel '{0}' for the account definition item '{1}' failed! An exception is: {2}".FormatWith(op.MediaObject.Name, AccountItem.Name, ex), this);
                      return SyncContentStatus.Error;
                    }
                    // The new item's fields are filled from the media object through
                    // ContentManagerHelper, which is also given mediaManager.
                    ContentManagerHelper.EditMediaItem(newItem, op.MediaObject, false, mediaManager);
                    continue;
                  }

                  if (op.MediaObject.GetType() == typeof(Video))
                  {
                    var template = db.GetTemplate(OoyalaConstants.VideoTemplateFullName);
                    Item newItem;
                    try
                    {
                      newItem = mediaContentItem.Add(normName, template);
                      if (newItem != null)
                      {
                        ExetuteStatus = "Operation 'Create new Asset' for the video '{0}' is Complete!".FormatWith(op.MediaObject.Name);
                        Log.Info("Operation 'Create new Asset' for the video '{0}' for the account definition item '{1}' is Complete!".FormatWith(op.MediaObject.Name, AccountItem.Name), this);
                      }
                    }
                    catch (Exception ex)
                    {
                      ExetuteStatus = "Operation 'Create new Asset' for the video '{0}' failed!".FormatWith(op.MediaObject.Name);
                      Log.Info("Operation 'Create new Asset' for the video '{0}' for the account definition item '{1}' failed! An exception is: {2}".FormatWith(op.MediaObject.Name, AccountItem.Name, ex), this);
                      return SyncContentStatus.Error;
                    }
                    ContentManagerHelper.EditMediaItem(newItem, op.MediaObject, false, mediaManager);
                    continue;
                  }
                  break;
                }
              case Operation.OperationType.Update:
                {
                  ExetuteStatus = "Operation 'Update Asset' for the object '{0}' is in process... ".FormatWith(op.MediaObject.Name);
                  Log.Info("Operation 'Update Asset' for the object '{0}' for the account definition item '{1}' is in process...".FormatWith(op.MediaObject.Name, AccountItem.Name), this);
                  // Only the first item in the snapshot whose embed code equals the operation's is
                  // edited. When there is no match, a failure is logged and the loop goes on.
                  var updateItem = itemsList.Where(m => m[OoyalaConstants.Names.MediaFields.EmbedCode] == op.EmbedCode).FirstOrDefault();
                  if (updateItem != null)
                  {
                    ContentManagerHelper.EditMediaItem(updateItem, op.MediaObject, false, mediaManager);
                    ExetuteStatus = "Operation 'Update Asset' for the object '{0}' is Complete!".FormatWith(op.MediaObject.Name);
                    Log.Info("Operation 'Update asset' for the object '{0}' for the account definition item '{1}' is Complete!".FormatWith(op.MediaObject.Name, AccountItem.Name), this);

                  }
                  else
                  {
                    ExetuteStatus = "Operation 'Update Asset' for the object '{0}' failed!".FormatWith(op.MediaObject.Name);
                    Log.Info("Operation 'Update asset' for the object '{0}' for the account definition item '{1}' failed! An exception is: Item wasn't found by the specific embed code".FormatWith(op.MediaObject.Name, AccountItem.Name), this);
                  }
                  continue;
                }
              case Operation.OperationType.Delete:
                {
                  ExetuteStatus = "Operation 'Delete Asset' is in process... ";
                  Log.Info("Operation 'Delete Asset' for the account definition item '{0}' is in process...".FormatWith(AccountItem.Name), this);

                  // A delete operation with an empty embed code is skipped without any status
                  // update.
                  if (!string.IsNullOrEmpty(op.EmbedCode))
                  {
                    var deleteItem = itemsList.Where(m => m[OoyalaConstants.Names.MediaFields.EmbedCode] == op.EmbedCode).FirstOrDefault();
                    if (deleteItem != null)
                    {
                      // A video item with a known upload status is removed only once that status
                      // equals 100. Any other item, or a video with no status, is removed at once.
                      var uploadVideoStatus = VideoUploadManager.UploadVideoStatuses.GetStatus(deleteItem.ID.Guid);
                      if (deleteItem.Template.FullName != OoyalaConstants.VideoTemplateFullName || uploadVideoStatus == null ||
                        uploadVideoStatus.Status == 100)
                        deleteItem.Delete();

                      ExetuteStatus = "Operation 'Delete Asset' is Complete!";
                      Log.Info("Operation 'Delete Asset' for the account definition item '{0}' is Complete!".FormatWith(AccountItem.Name), this);

                    }
                    else
                    {
                      ExetuteStatus = "Operation 'Delete Asset' failed!";
                      Log.Info("Operation 'Delete Asset' for the account definition item '{0}' failed! An exception is: Item wasn't found by the specific embed code".FormatWith(AccountItem.Name), this);
                    }
                  }
                  // break leaves the switch, and the while loop moves on to the next operation.
                  break;
                }
            }
          }

          var bucketsList = GetEmptyBuckets(mediaContentItem);
          foreach (var item in bucketsList)
          {
            item.Delete();
          }

          ExetuteStatus = "Ooyala - Sytecore Synchronization of Assets is Complete!";
          Log.Info("Ooyala - Sytecore Synchronization of Assets is Complete for the account definition item '{0}'!".FormatWith(AccountItem.Name), this);
        }
      }
      catch (Exception ex)
      {
        ExetuteStatus = "Ooyala - Sytecore Synchronization of Assets Failed!";
        // The detailed message with the exception text replaces the short status set just above,
        // so it is the one callers read.
        Log.Info(ExetuteStatus = "Ooyala - Sytecore Synchronization of Assets Failed for the account definition item '{0}'. An exception is: {1}".FormatWith(AccountItem.Name, ex), this);
        return SyncContentStatus.Error;
      }
      return SyncContentStatus.Success;
    }


    /// <summary>
    /// Returns every channel or video item at any depth below the root, matched by template full
    /// name.
    /// </summary>
    private static List<Item> GetItemsList(Item rootItem)
    {
      return rootItem.Axes.GetDescendants().Where(item => (item.Template.FullName == OoyalaConstants.ChannelTemplateFullName || item.Template.FullName == OoyalaConstants.VideoTemplateFullName)).ToList();
    }

    /// <summary>
    /// Collects bucket folders that have no children at the time of the query. A bucket whose only
    /// children are empty buckets still counts as non-empty, so one run removes only the deepest
    /// empty level.
    /// </summary>
    private static List<Item> GetEmptyBuckets(Item rootItem)
    {
      return rootItem.Axes.GetDescendants()
          .Where(
              item =>
              (!item.HasChildren && item.Template.FullName == "System/Item Buckets/Bucket")
              )
              .ToList();
    }
  }
}
