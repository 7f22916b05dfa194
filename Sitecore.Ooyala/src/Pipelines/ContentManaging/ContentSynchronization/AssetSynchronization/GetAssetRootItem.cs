/*
 * Finds or creates the 'Media Content' item under the account item and stores it in args.RootItem,
 * the parent that later asset-synchronization processors read. Any failure adds a job message,
 * aborts the pipeline, logs the exception and rethrows it as a module exception.
 */
using System;
using System.Linq;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization.AssetSynchronization
{
    public class GetAssetRootItem : ContentSynchronizationProcessorBase
    {
        /// <summary>
        /// Gets root item for assets
        /// </summary>
        /// <param name="args">Content synchronization arguments</param>
        public override void Process(ContentSynchronizationArgs args)
        {
            Assert.ArgumentNotNull(args, "GetAssetRootItem.args");
            Assert.ArgumentNotNull(args.AccountItem, "GetAssetRootItem.args.AccountItem");

            try
            {
                // SingleOrDefault throws when the account has more than one child with the
                // MediaContent template. That exception takes the catch path and fails the step.
                Item rootItem = args.AccountItem.Children.SingleOrDefault(ri=>ri.TemplateID == Templates.MediaContent.TemplateID);
                if (rootItem == null)
                {
                    TemplateItem templateItem = Database.Master.GetTemplate(Templates.MediaContent.TemplateID);
                    rootItem = args.AccountItem.Add("Media Content", templateItem);
                }

                // rootItem is null here only when Add fails. Throwing sends that case through the
                // same catch handling.
                if (rootItem == null)
                {
                    throw new Sitecore.Ooyala.Exceptions.OoyalaModuleException("Root item cannot be created!");
                }

                args.RootItem = rootItem;
            }
            catch (Exception exception)
            {
                args.Job.Status.Messages.Add(Translate.Text("Getting item 'Media Content' failed!"));

                args.AbortPipeline();

                Log.Error(string.Format("Sitecore.Ooyala module:    ***    GetAssetRootItem process failed. An Exception is: {0}", exception), this);
                throw new Sitecore.Ooyala.Exceptions.OoyalaModuleException("GetAssetRootItem process failed");
            }
        }
    }
}
