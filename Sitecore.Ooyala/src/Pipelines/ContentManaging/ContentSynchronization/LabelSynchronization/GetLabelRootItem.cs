/*
 * Finds or creates the account's label list item and stores it in args.RootItem for the later
 * label processors, which assert it is not null. The first child of args.AccountItem with the
 * LabelList template is reused; if none exists, a child named "Labels List" is added from that
 * template in the master database. Any failure adds a status message, aborts the pipeline, logs
 * the original exception and rethrows a new OoyalaModuleException without it, so callers see only
 * the generic message.
 */
using System;
using System.Linq;
using Sitecore.Ooyala.Exceptions;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Diagnostics;
using Exception = System.Exception;
using Translate = Sitecore.Globalization.Translate;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization.LabelSynchronization
{
    /// <summary>
    ///     Class is used to gets root item of labels
    /// </summary>
    public class GetLabelRootItem : ContentSynchronizationProcessorBase
    {
        /// <summary>
        ///     Method is to get parent item of labels
        /// </summary>
        /// <param name="args"></param>
        public override void Process(ContentSynchronizationArgs args)
        {
            Assert.ArgumentNotNull(args, "GetLabelRootItem.args");
            Assert.ArgumentNotNull(args.AccountItem, "GetLabelRootItem.args.AccountItem");
            try
            {
                // check: does the labels' group item exist
                var labelRootItem =
                    args.AccountItem.Children.FirstOrDefault(
                        ri => ri.TemplateID == Templates.LabelList.TemplateID);

                if (labelRootItem == null)
                {
                    // if not, create it.
                    var templateItem = Database.Master.GetTemplate(Templates.LabelList.TemplateID);

                    labelRootItem = args.AccountItem.Add("Labels List", templateItem);
                }

                // A null result from Add becomes an exception so it takes the same abort path as a
                // thrown error.
                if (labelRootItem == null)
                {
                    throw new OoyalaModuleException("Root item cannot be created!");
                }

                args.RootItem = labelRootItem;
            }
            catch (Exception e)
            {
                args.Job.Status.Messages.Add(Translate.Text("Getting item 'Labels List' failed!"));

                args.AbortPipeline();

                Log.Error(string.Format("Sitecore.Ooyala module:    ***    GetLabelRootItem process failed. An Exception is: {0}", e), this);
                throw new OoyalaModuleException("GetLabelRootItem process failed");
            }
        }
    }
}
