/*
 * Hands a content-managing request over to the "ooyalaContentLoading" pipeline. It copies the
 * account id, credentials, account item and running job into a new ContentLoadingArgs marked as a
 * load operation, then runs that pipeline synchronously on the same thread.
 */
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Enum;
using Sitecore.Pipelines;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentLoading
{
    public class ContentLoadingPipeline
    {
        public static void Run(ContentManagingArgs args)
        {
            Assert.ArgumentNotNull(args, "args");
            var contentLoadingArgs = new ContentLoadingArgs(args.AccountItemId, args.ApiKey, args.ApiSecret)
                {
                    AccountItem = args.AccountItem,
                    ContentManagingType = LoadSyncExecution.AsLoadOperation,
                    Job = args.Job
                };

            CorePipeline.Run("ooyalaContentLoading", contentLoadingArgs);
        }
    }
}
