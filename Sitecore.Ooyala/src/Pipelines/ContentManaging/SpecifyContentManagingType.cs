namespace Sitecore.Ooyala.Pipelines.ContentManaging
{
  using Sitecore.Diagnostics;
  using Sitecore.Ooyala.Enum;

  /// <summary>
  /// Picks load or sync. It must run after InitAccountItem, which fills PrevApiKey and
  /// PrevApiSecret.
  /// </summary>
  public class SpecifyContentManagingType : ContentManagingProcessorBase
  {
    public override void Process(ContentManagingArgs args)
    {
      Assert.ArgumentNotNull(args, "SpecifyContentManagingType.args");
      Assert.ArgumentNotNull(args.ApiSecret, "SpecifyContentManagingType.args.ApiSecret");
      Assert.ArgumentNotNull(args.ApiKey, "SpecifyContentManagingType.args.ApiKey");
      Assert.ArgumentNotNull(args.PrevApiSecret, "SpecifyContentManagingType.args.PrevApiSecret");
      Assert.ArgumentNotNull(args.PrevApiKey, "SpecifyContentManagingType.args.PrevApiKey");

      // Sync is chosen only when neither credential changed and the account already has child
      // items. A changed key or secret, or an empty account, gives a full load.
      args.ContentManagingType = args.PrevApiKey == args.ApiKey && args.PrevApiSecret == args.ApiSecret
                                 && args.AccountItem.HasChildren
                                   ? LoadSyncExecution.AsSyncOperation
                                   : LoadSyncExecution.AsLoadOperation;
    }
  }
}
