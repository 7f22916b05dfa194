namespace Sitecore.MediaFramework.Analytics
{
  using System.Collections.Generic;
  using System.Linq;

  using Sitecore.Analytics;
  using Sitecore.Analytics.Data;
  using Sitecore.Data;

  /// <summary>
  /// A processor of the mediaPlayerEvent pipeline. InitEvents declares, with AddEvent, the player
  /// events of the media of one kind of account (the account's template); when a player reports one
  /// of them, it is registered as a page event on the current page.
  /// </summary>
  public abstract class EventTrigger
  {
    private readonly object sync = new object();

    private List<PlayerEvent> events;

    protected abstract void InitEvents();

    protected void AddEvent(ID templateId, string eventName, string description)
    {
      this.events.Add(new PlayerEvent { TemplateId = templateId, Name = eventName, Description = description });
    }

    public virtual void Process(PlayerEventArgs args)
    {
      PlayerEvent playerEvent = this.GetEvents().FirstOrDefault(e => e.TemplateId == args.AccountItem.TemplateID && e.Name == args.EventName);
      if (playerEvent == null)
      {
        return;
      }

      Tracker.CurrentPage.Register(new PageEventData(playerEvent.Name)
                                     {
                                       Text = playerEvent.Description,
                                       DataKey = args.MediaItem.ID.ToString(),
                                       Data = args.MediaItem.Name
                                     });
    }

    private List<PlayerEvent> GetEvents()
    {
      lock (this.sync)
      {
        if (this.events == null)
        {
          this.events = new List<PlayerEvent>();
          this.InitEvents();
        }

        return this.events;
      }
    }

    private class PlayerEvent
    {
      public ID TemplateId { get; set; }

      public string Name { get; set; }

      public string Description { get; set; }
    }
  }
}
