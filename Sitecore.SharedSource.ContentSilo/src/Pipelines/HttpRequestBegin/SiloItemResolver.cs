/*
 * Request-begin processor that runs when normal resolution found no item. It looks up the
 * request's file path in the silo URL table and sets the matching item as the context item.
 */
using Sitecore.Diagnostics;
using Sitecore.Pipelines.HttpRequest;
using Sitecore.SharedSource.ContentSilo.Managers;

namespace Sitecore.SharedSource.ContentSilo.Pipelines.HttpRequestBegin
{
  public class SiloItemResolver : HttpRequestProcessor
  {
    #region Public methods
    public override void Process(HttpRequestArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      if (Context.Item == null && Context.Database != null && args.Url.ItemPath.Length != 0)
      {
        Context.Item = SiloManager.GetSiloItem(args.Url.FilePath);
      }
    }
    #endregion
  }
}
