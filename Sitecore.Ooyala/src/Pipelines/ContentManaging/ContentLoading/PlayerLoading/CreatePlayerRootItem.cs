/*
 * Creates a new 'Players List' item under the account item and stores it in args.RootItem, where
 * later player-loading processors add their items. A new item is added on every run, without
 * looking for an existing one. Any failure adds a job message, aborts the pipeline, logs the
 * exception and rethrows it as a module exception.
 */
using System;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentLoading.PlayerLoading
{
    public class CreatePlayerRootItem : ContentLoadingProcessorBase
    {
        public override void Process(ContentLoadingArgs args)
        {
            Assert.ArgumentNotNull(args, "CreatePlayerRootItem.args");
            Assert.ArgumentNotNull(args.AccountItem, "CreatePlayerRootItem.args.AccountItem");
            try
            {
                TemplateItem templateItem = Database.Master.GetTemplate(Templates.PlayerList.TemplateID);

                Item item = args.AccountItem.Add("Players List", templateItem);
                // A null result is turned into an exception so that it takes the same catch path
                // as any other failure.
                if (item == null)
                {
                    throw new Sitecore.Ooyala.Exceptions.OoyalaModuleException("Root item 'Players List' cannot be created!");
                }

                args.RootItem = item;
                args.Job.Status.Messages.Add(Translate.Text("Item 'Players List' is created!"));
            }
            catch (Exception exception)
            {
                args.Job.Status.Messages.Add(Translate.Text("Creating Item 'Players List' failed!"));

                args.AbortPipeline();

                Log.Error(string.Format("Sitecore.Ooyala module:    ***    CreatePlayerRootItem process failed. An Exception is: {0}", exception), this);
                throw new Sitecore.Ooyala.Exceptions.OoyalaModuleException("CreatePlayerRootItem process failed");
            }
        }
    }
}
