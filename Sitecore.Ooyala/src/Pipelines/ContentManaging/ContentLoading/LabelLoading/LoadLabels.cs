/*
 * Reads the whole label tree from the Ooyala account and mirrors it as Sitecore items under
 * args.RootItem, which an earlier processor must have set. Process reports progress to the job. On
 * any failure it adds a failure message, aborts the pipeline, logs the original exception and
 * throws a new module exception. Load walks the tree depth-first: it creates each label's item,
 * then recurses into that label's children with the new item as their parent.
 */
using System;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Ooyala.Labels;
using Sitecore.Ooyala.Provider.Logic;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Managers;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentLoading.LabelLoading
{
    public class LoadLabels : ContentLoadingProcessorBase
    {
        public override void Process(ContentLoadingArgs args)
        {
            Assert.ArgumentNotNull(args, "LoadLabels.args");
            Assert.ArgumentNotNull(args.AccountItem, "LoadLabels.args.AccountItem");
            try
            {
                var mediaManager = new MediaManager { Account = new Account(args.ApiKey, args.ApiSecret) };

                args.Job.Status.Messages.Add(Translate.Text("Loading labels from the Ooyala server is in process"));
                LabelsTree labelsTree = mediaManager.GetAllLabels();

                args.Job.Status.Messages.Add(Translate.Text("Creating label items is in process..."));
                TemplateItem labelTemplate = Database.Master.GetTemplate(Templates.Label.TemplateID);

                Load(args.RootItem, labelsTree, labelTemplate);

                args.Job.Status.Messages.Add(Translate.Text("Creating labels process passed with success"));

                args.Job.Status.Messages.Add(Translate.Text("Loading labels passed with success"));
            }
            catch (Exception exception)
            {
                args.Job.Status.Messages.Add(Translate.Text("Loading labels process failed."));

                // Aborting stops later processors in the loading pipeline. The rethrow below also
                // ends the job, and the original exception is kept only in the log.
                args.AbortPipeline();

                Log.Error(string.Format("Sitecore.Ooyala module:    ***    LoadLabels process failed. An Exception is: {0}", exception), this);

                throw new Sitecore.Ooyala.Exceptions.OoyalaModuleException("LoadLabels process failed");
            }
        }

        public void Load(Item labelList, LabelsTree labelsTree, TemplateItem labelTemplate)
        {
            foreach (Label label in labelsTree)
            {
                var name = ItemUtil.ProposeValidItemName(label.Name);

                // Add returns null when the item cannot be created, and the label and its whole
                // subtree are then skipped without any message.
                Item labelItem = labelList.Add(name, labelTemplate);

                if (labelItem != null)
                {
                    LabelManager.EditLabelItem(labelItem, label);

                    if (label.Children.Count != 0)
                    {
                        Load(labelItem, label.Children, labelTemplate);
                    }
                }
            }
        }
    }
}
