/*
 * Applies the queued synchronization operations to the Sitecore asset items, then deletes item
 * buckets left without children. Process drains args.OperationQueue, which an earlier processor
 * fills, and passes each operation to AddOperation, UpdateOperation or DeleteOperation by its
 * type. All three share one MediaManager built from the account credentials. Update and Delete
 * find their target in args.SitecoreContent by matching the item's embed field to the operation's
 * embed code, while Add creates a new item under args.RootItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Ooyala.Exceptions;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Ooyala.MediaContent;
using Sitecore.Ooyala.MediaContent.Upload;
using Sitecore.Ooyala.MediaContent.UploadVideo;
using Sitecore.Ooyala.Provider.Logic;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Logic.Synchronization;
using Sitecore.Ooyala.Provider.Managers;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization.AssetSynchronization
{
    public class ExecuteSyncAssetOperations : ContentSynchronizationProcessorBase
    {
        /// <summary>
        /// Processes all existed operations for asset synchronization
        /// </summary>
        /// <param name="args">ContentSynchronization arguments</param>
        public override void Process(ContentSynchronizationArgs args)
        {
            Assert.ArgumentNotNull(args, "ExecuteSyncAssetOperations.args");
            Assert.ArgumentNotNull(args.AccountItem, "ExecuteSyncAssetOperations.args.AccountItem");

            var account = new Account(args.ApiKey, args.ApiSecret);
                
            var mediaManager = new MediaManager { Account = account };

            MediaOperation mediaOperation;

            // The queue is consumed, so it is empty once Process returns normally. An exception
            // escaping Update or Delete ends the loop and leaves the remaining operations
            // unapplied, while Add catches its own errors.
            while (args.OperationQueue.Count > 0)
            {
                // The as-cast yields null both for a null entry and for an entry that is not a
                // MediaOperation. Either case is reported as a warning and skipped.
                mediaOperation = args.OperationQueue.Dequeue() as MediaOperation;
                
                if (mediaOperation == null)
                {
                    args.Job.Status.Messages.Add(Translate.Text("Warning: Asset Synchronization Operation is null!"));
                    Log.Warn(string.Format("OoyalaModule *** ExecuteSyncAssetOperations warning: an operation is null. An Account is {0}", args.AccountItem.Name), this);
                    continue;
                }

                // Operation types other than Add, Delete and Update fall through the switch and
                // are dropped without a message.
                switch (mediaOperation.Type)
                {
                    case Operation.OperationType.Add:
                        AddOperation(args, mediaOperation, mediaManager);
                        break;
                    case Operation.OperationType.Delete:
                        DeleteOperation(args, mediaOperation, mediaManager);
                        break;
                    case Operation.OperationType.Update:
                        UpdateOperation(args, mediaOperation, mediaManager);
                        break;
                }
            }

            // The empty-bucket list is taken once, after all operations. A bucket that only
            // becomes empty when its child bucket is deleted here stays until a later run.
            List<Item> emptyBuckets = GetEmptyBuckets(args.RootItem);
            foreach (Item bucket in emptyBuckets)
            {
                bucket.Delete();
            }
        }

        /// <summary>
        /// This method processes the "Add" operation
        /// </summary>
        /// <param name="args">Content synchronization arguments</param>
        /// <param name="operation">Media operation</param>
        /// <param name="mediaManager">Media manager</param>
        protected virtual void AddOperation(ContentSynchronizationArgs args, MediaOperation operation, MediaManager mediaManager)
        {
            // The item name is built from the media object's name via ProposeValidItemName, and
            // the same name is used in every job message and in the failure text.
            string assetName = ItemUtil.ProposeValidItemName(operation.MediaObject.Name);
            string exception = string.Format(Translate.Text("Operation 'Add' for an asset '{0}' failed. An Asset Item cannnot be created."), assetName);

            try
            {
                args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Add' for Asset '{0}' is in process."), assetName));

                Item assetItem;
                // This is an exact type check: a Channel or a Video gets an item from the matching
                // template, and a media object of any other type gets no item at all.
                if (operation.MediaObject.GetType() == typeof(Channel))
                {
                    TemplateItem templateItem = Database.Master.GetTemplate(Templates.Channel.TemplateID);
                    assetItem = args.RootItem.Add(assetName, templateItem);
                    if (assetItem == null)
                    {
                        throw new OoyalaModuleException(exception);
                    }
                    
                    // EditMediaItem fills the new item from the media object, with the same
                    // arguments as in UpdateOperation.
                    MediaContentManager.EditMediaItem(assetItem, operation.MediaObject, false, mediaManager);
                }
                else if (operation.MediaObject.GetType() == typeof(Video))
                {
                    TemplateItem templateItem = Database.Master.GetTemplate(Templates.Video.TemplateID);
                    assetItem = args.RootItem.Add(assetName, templateItem);
                    if (assetItem == null)
                    {
                        throw new OoyalaModuleException(exception);
                    }

                    MediaContentManager.EditMediaItem(assetItem, operation.MediaObject, false, mediaManager);
                }

                args.Job.Status.Messages.Add(string.Format(Translate.Text(" Operation 'Add' for Asset '{0}' passed with success!"), assetName));
            }
            catch (Exception)
            {
                // Any failure, including a null result from Add, is only reported to the job and
                // logged. The operation is lost and the loop moves on.
                args.Job.Status.Messages.Add(exception);
                Log.Error(string.Format("OoyalaModule *** ExecuteSyncAssetOperations failed: {1}. An Account is {0}", args.AccountItem.Name, exception), this);
            }
        }

        /// <summary>
        /// This method processes the "Update" operation
        /// </summary>
        /// <param name="args">Content synchronization arguments</param>
        /// <param name="operation">Media operation</param>
        /// <param name="mediaManager">Media manager</param>
        protected virtual void UpdateOperation(ContentSynchronizationArgs args, MediaOperation operation, MediaManager mediaManager)
        {
            // Update messages name the media object, while Delete messages use the embed code.
            args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Update' for Asset '{0}' is in process."), operation.MediaObject.Name));

            //find all assets with by embed
            Item assetItem = args.SitecoreContent.FirstOrDefault(m => m[Templates.MediaElement.Embed] == operation.EmbedCode);
            // FirstOrDefault takes the first match, so if several items share an embed code only
            // one is updated. A missing match is reported and logged without throwing.
            if (assetItem == null)
            {
                args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Update' failed! An asset {0} doesn't exist"), operation.MediaObject.Name));
                Log.Error(string.Format("OoyalaModule *** ExecuteSyncAssetOperations failed: An asset {0} doesn't exist. An Account is {1}", operation.MediaObject.Name, args.AccountItem.Name), this);
                return;
            }

            MediaContentManager.EditMediaItem(assetItem, operation.MediaObject, false, mediaManager);
            args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Update' for Asset '{0}' passed with success!"), assetItem.Name));
        }

        /// <summary>
        /// This method processes the "Delete" operation
        /// </summary>
        /// <param name="args">Content synchronization arguments</param>
        /// <param name="operation">Media operation</param>
        /// <param name="mediaManager">Media manager</param>
        protected virtual void DeleteOperation(ContentSynchronizationArgs args, MediaOperation operation, MediaManager mediaManager)
        {
            args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Delete' for Asset with embed code'{0}' is in process."), operation.EmbedCode));

            // An operation with a null or empty embed code does nothing after its first message.
            if (!string.IsNullOrEmpty(operation.EmbedCode))
            {
                Item assetItem = args.SitecoreContent.FirstOrDefault(m=>m[Templates.MediaElement.Embed] == operation.EmbedCode);
                if (assetItem == null)
                {
                    args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Delete' failed! Asset with embed code {0} doesn't exist"), operation.EmbedCode));
                    return;
                }

                UploadVideoStatus uploadStatus = VideoUploadManager.UploadVideoStatuses.GetStatus(assetItem.ID.Guid);

                // Deletion goes ahead for any non-Video item, for a Video with no tracked upload
                // status, or for a Video whose status equals 100. For example, a Video whose
                // tracked status is 40 is kept, and the delete is reported as cancelled.
                if (assetItem.TemplateID != Templates.Video.TemplateID || uploadStatus == null || uploadStatus.Status == 100)
                {
                    assetItem.Delete();
                }
                else
                {
                    args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Delete' for Asset with embed code '{0}' is cancelled!"), operation.EmbedCode));
                }

                args.Job.Status.Messages.Add(string.Format(Translate.Text("Operation 'Delete' for Asset with embed code '{0}' passed with success!"), operation.EmbedCode));
            }
        }

        /// <summary>
        /// Gets a list of empty item buckets
        /// </summary>
        /// <param name="rootItem">The item root</param>
        /// <returns>A list of empty item buckets</returns>
        protected virtual List<Item> GetEmptyBuckets(Item rootItem)
        {
            // Scans every descendant of the root at any depth and keeps the items that use the
            // bucket template and have no children.
            return rootItem.Axes.GetDescendants().Where(item => !item.HasChildren && item.TemplateID == Templates.ItemBuckets.Bucket.TemplateID).ToList();
        }
    }
}
