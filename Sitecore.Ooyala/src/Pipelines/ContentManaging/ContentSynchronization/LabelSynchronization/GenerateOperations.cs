using System.Collections.Generic;
using System.Linq;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Managers;
using Translate = Sitecore.Globalization.Translate;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization.LabelSynchronization
{
    /// <summary>
    ///     Class is used to generate all operations on synchronization
    /// </summary>
    public class GenerateOperations : ContentSynchronizationProcessorBase
    {
        /// <summary>
        ///     Method is used to do the main work
        /// </summary>
        /// <param name="args"></param>
        public override void Process(ContentSynchronizationArgs args)
        {
            Assert.ArgumentNotNull(args, "GenerateOperations.args");
            Assert.ArgumentNotNull(args.RootItem, "GenerateOperations.args.RootItem");

            args.Job.Status.Messages.Add(Translate.Text("Labels Synchronization is in process."));

            args.Job.Status.Messages.Add(Translate.Text("Generating Labels Synchronization Operations..."));

            GenerateOperationQueue(args, GetLabels(args));
        }

        /// <summary>
        ///     Method is used to get list of labels to execute,
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected virtual List<Label> GetLabels(ContentSynchronizationArgs args)
        {
            var labels = new List<Label>();

            Label label;

            foreach (Item item in args.SitecoreContent)
            {
                // Labels removed together with a deleted ancestor label are no longer in the database.
                if (item.Database.GetItem(item.ID) == null)
                {
                    continue;
                }

                // Items are passed in from GetSitecoreLabelItems through SitecoreContent.
                label = new Label(item);
                // delete new label item (embed code is null) in the sitecore. 
                if (string.IsNullOrEmpty(label.ID))
                {
                    item.Delete();
                    continue;
                }

                labels.Add(label);
            }

            return labels;
        }

        /// <summary>
        ///     Methos is used to generate queue of 
        /// </summary>
        /// <param name="args"></param>
        /// <param name="labels"></param>
        protected virtual void GenerateOperationQueue(ContentSynchronizationArgs args, List<Label> labels)
        {
            // A manager is built from the account's API key and secret, and the compare with the
            // platform happens in GetLabelsOperations.
            var operationsManager = new OperationsManager {Account = new Provider.Logic.Account(args.ApiKey, args.ApiSecret)};

            // This replaces any queue from an earlier step, so the execute step that follows sees
            // only label operations.
            args.OperationQueue = operationsManager.GetLabelsOperations(labels);

            args.Job.Status.Messages.Add(
                string.Format(Translate.Text("Generating Labels Synchronization Operations finished. There are {0} synchronization operations in the queue"),
                    args.OperationQueue.Count));
        }
    }
}
