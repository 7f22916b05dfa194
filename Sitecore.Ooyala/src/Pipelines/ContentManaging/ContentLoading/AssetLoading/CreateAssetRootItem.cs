/*
 * Content-loading step that creates the 'Media Content' folder under the account item from the
 * MediaContent template and stores it in RootItem for the steps that fill it. Any failure,
 * including Add returning null, adds a job message, aborts the pipeline, logs the exception and
 * rethrows it as an OoyalaModuleException with a generic message.
 */
using System;
using Sitecore.Ooyala.Exceptions;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentLoading.AssetLoading
{
    public class CreateAssetRootItem : ContentLoadingProcessorBase
    {
        public override void Process(ContentLoadingArgs args)
        {
            Assert.ArgumentNotNull(args, "CreateAssetRootItem.args");
            Assert.ArgumentNotNull(args.AccountItem, "CreateAssetRootItem.args.AccountItem");

            try
            {
                var mediaContentTemplateItem = Database.Master.GetTemplate(Templates.MediaContent.TemplateID);
                var rootItem = args.AccountItem.Add("Media Content", mediaContentTemplateItem);
                if (rootItem == null)
                {
                    // This is thrown inside the try, so the catch block logs it and throws its own
                    // exception in its place.
                    throw new OoyalaModuleException("Root item 'Media Content' cannot be created!");
                }
                args.RootItem = rootItem;
                args.Job.Status.Messages.Add(Translate.Text("Item 'Media Content' is created!"));
            }
            catch (Exception e)
            {
                args.Job.Status.Messages.Add(Translate.Text("Creating Item 'Media Content' failed!"));
                args.AbortPipeline();
                Log.Error(string.Format("Sitecore.Ooyala module:    ***    CreateAssetRootItem process failed. An Exception is: {0}", e), this);
                throw new OoyalaModuleException("CreateAssetRootItem process failed");
            }
        }
    }
}
