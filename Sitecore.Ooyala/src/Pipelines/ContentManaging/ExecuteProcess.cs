/*
 * Passes the content-managing arguments to either the load pipeline or the synchronization
 * pipeline, based on the type chosen earlier in the run.
 */
namespace Sitecore.Ooyala.Pipelines.ContentManaging
{
  using Sitecore.Diagnostics;
  using Sitecore.Ooyala.Enum;
  using Sitecore.Ooyala.Pipelines.ContentManaging.ContentLoading;
  using Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization;

  public class ExecuteProcess : ContentManagingProcessorBase
  {
    public override void Process(ContentManagingArgs args)
    {
      Assert.ArgumentNotNull(args, "ExecuteProcess.args");
      Assert.ArgumentNotNull(args.ProcessName, "ExecuteProcess.args.ProcessName");
      Assert.ArgumentNotNull(args.ApiKey, "ExecuteProcess.args.ApiKey");
      Assert.ArgumentNotNull(args.ApiSecret, "ExecuteProcess.args.ApiSecret");
      Assert.ArgumentNotNull(args.ContentManagingType, "ExecuteProcess.args.ContentManagingType");

      // Only the two listed types start a pipeline. Any other value leaves the switch without
      // running anything and without an error.
      switch (args.ContentManagingType)
      {
        case LoadSyncExecution.AsLoadOperation:
          ContentLoadingPipeline.Run(args);
          break;

        case LoadSyncExecution.AsSyncOperation:
          ContentSynchronizationPipeline.Run(args);
          break;
      }
    }
  }
}
