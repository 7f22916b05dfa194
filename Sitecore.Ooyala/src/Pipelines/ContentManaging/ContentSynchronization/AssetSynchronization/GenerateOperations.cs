/*
 * Prepares asset synchronization in two steps. First it builds a carcass of the Sitecore asset
 * items that have embed codes. Then it asks OperationsManager for the operations that bring them
 * in line and stores the result in args.OperationQueue for ExecuteSyncAssetOperations. Along the
 * way it deletes asset items that have no embed code, except Video items with a tracked,
 * uncancelled upload.
 */
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Ooyala.MediaContent.Upload;
using Sitecore.Ooyala.MediaContent.UploadVideo;
using Sitecore.Ooyala.Provider.Logic;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Managers;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization.AssetSynchronization
{
    /// <summary>
    /// GenerateOperations processor class
    /// </summary>
    public class GenerateOperations : ContentSynchronizationProcessorBase
    {
        public override void Process(ContentSynchronizationArgs args)
        {
            Assert.ArgumentNotNull(args, "GenerateOperations.args");
            Assert.ArgumentNotNull(args.RootItem, "GenerateOperations.args.RootItem");

            args.Job.Status.Messages.Add(Translate.Text("Asset Synchronization is in process."));
            args.Job.Status.Messages.Add(Translate.Text("Generating Assets Synchronization Operations..."));

            //Work through sitecore items and collect media objects and their embeded codes (fine with pagination)
            var mediaListCarcass = new MediaListCarcass();

            // args.SitecoreContent must already be filled, and items deleted here stay in that
            // list.
            foreach (var sitecoreContent in args.SitecoreContent)
            {
                // Items removed together with a deleted ancestor are no longer in the database.
                if (sitecoreContent.Database.GetItem(sitecoreContent.ID) == null)
                {
                    continue;
                }

                var sitecoreCarcassElement = new CarcassElement(sitecoreContent);

                // Only items whose CarcassElement has a non-empty embed code are sent to the
                // server; the rest are deleted or kept here.
                if (!string.IsNullOrEmpty(sitecoreCarcassElement.EmbedCode))
                {
                    mediaListCarcass.Add(sitecoreCarcassElement);
                }
                else if (sitecoreContent.TemplateID == Templates.Video.TemplateID)
                {
                    // A Video with no embed code is kept only while its upload status exists and
                    // is not cancelled. For example, a video whose upload was cancelled, or whose
                    // status is missing, is deleted.
                    var uploadState = VideoUploadManager.UploadVideoStatuses.GetStatus(sitecoreContent.ID.Guid);
                    if (uploadState == null || uploadState.IsCanceled)
                    {
                        sitecoreContent.Delete();
                    }
                }
                else
                {
                    sitecoreContent.Delete();
                }
            }

            //Send media carcass to Ooyala and get OperationQueue
            Account account = new Account(args.ApiKey, args.ApiSecret);
            {
                var operationsManager = new OperationsManager { Account = account };

                args.OperationQueue = operationsManager.GetMediaOperations(mediaListCarcass);

                args.Job.Status.Messages.Add(string.Format(Translate.Text("Generating Assets Synchronization Operations finished. There are {0} synchronization operations in the queue"), args.OperationQueue.Count));
            }
        }

    }
}
