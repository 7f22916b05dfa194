/*
 * Content-loading step that adds a 'Labels List' child under the account item from the LabelList
 * template and stores it in RootItem, replacing any root an earlier step stored there. A null
 * result or any exception adds a failure message to the job, aborts the pipeline, logs the
 * exception and throws an OoyalaModuleException.
 */
using System;
using Sitecore.Ooyala.Exceptions;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentLoading.LabelLoading
{
    public class CreateLabelRootItem : ContentLoadingProcessorBase
    {
        public override void Process(ContentLoadingArgs args)
        {
            Assert.ArgumentNotNull(args, "CreateLabelRootItem.args");
            Assert.ArgumentNotNull(args.AccountItem, "CreateLabelRootItem.args.AccountItem");
            try
            {
                var rootLabelTemplateItem = Database.Master.GetTemplate(Templates.LabelList.TemplateID);
                var rootItem = args.AccountItem.Add("Labels List", rootLabelTemplateItem);
                if (rootItem == null)
                {
                    // This is thrown inside the try, so the catch block logs it and throws its own
                    // exception in its place.
                    throw new OoyalaModuleException("Root item 'Labels List' cannot be created!");
                }
                args.RootItem = rootItem;
                args.Job.Status.Messages.Add(Translate.Text("Item 'Labels List' is created!"));
            }
            catch (Exception e)
            {
                args.Job.Status.Messages.Add(Translate.Text("Creating Item 'Labels List' failed!"));
                args.AbortPipeline();
                Log.Error(string.Format("Sitecore.Ooyala module:    ***    CreateLabelRootItem process failed. An Exception is: {0}", e), this);
                throw new OoyalaModuleException("CreateLabelRootItem process failed");
            }
        }
    }
}
