/*
 * Adds a final success message to the job status, without checking the results of earlier steps.
 */
using Translate = Sitecore.Globalization.Translate;

namespace Sitecore.Ooyala.Pipelines.ContentManaging
{
    public class FinishLoadSyncProcess : ContentManagingProcessorBase
    {
        public override void Process(ContentManagingArgs args)
        {
            args.Job.Status.Messages.Add(Translate.Text("Process is finished with success!"));
        }
    }
}
