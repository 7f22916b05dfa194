using Sitecore.Diagnostics;
using Sitecore.Ooyala.Enum;
using Sitecore.Pipelines;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization
{
    /// <summary>
    ///     Class for content synchronization on CMS site.
    /// </summary>
    public class ContentSynchronizationPipeline
    {
        /// <summary>
        ///     Pipeline run method
        /// </summary>
        /// <param name="args">Args to handle</param>
        public static void Run(ContentManagingArgs args)
        {
            Assert.ArgumentNotNull(args, "args");

            // The values are copied into a new args object, so the RootItem, queue and content set
            // by the steps are not visible to the caller's args.
            var @params = new ContentSynchronizationArgs(args.AccountItemId, args.ApiKey, args.ApiSecret) {AccountItem = args.AccountItem, ContentManagingType = LoadSyncExecution.AsSyncOperation, Job = args.Job};

            // The steps, in order, come from the pipeline registered in configuration under this
            // name.
            CorePipeline.Run("ooyalaContentSynchronization", @params);
        }
    }
}
