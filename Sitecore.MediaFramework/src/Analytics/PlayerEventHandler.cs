namespace Sitecore.MediaFramework.Analytics
{
  using System.Web;

  using Sitecore.Analytics;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.MediaFramework.Account;
  using Sitecore.Pipelines;

  /// <summary>
  /// Where a player reports its events (PlayerEvent.ashx?event=NAME&amp;item=MEDIA ITEM ID): the event
  /// goes through the mediaPlayerEvent pipeline to the triggers, and what they register is submitted.
  /// </summary>
  public class PlayerEventHandler : IHttpHandler
  {
    public bool IsReusable
    {
      get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
      string eventName = context.Request["event"];
      string itemId = context.Request["item"];
      Item mediaItem = ID.IsID(itemId) ? Sitecore.Context.Database.GetItem(ID.Parse(itemId)) : null;
      Item accountItem = mediaItem == null ? null : AccountManager.GetAccountItemForDescendant(mediaItem);

      if (accountItem == null)
      {
        context.Response.StatusCode = 404;
        context.Response.Write("No media item of an account: " + itemId);
        return;
      }

      CorePipeline.Run("mediaPlayerEvent", new PlayerEventArgs { EventName = eventName, MediaItem = mediaItem, AccountItem = accountItem });
      Tracker.Submit();
    }
  }
}
