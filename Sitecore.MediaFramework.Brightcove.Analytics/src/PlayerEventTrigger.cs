/*
 * Gives the analytics event trigger four playback events, each tied to TemplateIDs.Account and
 * named after a PlaybackEvents value.
 */
namespace Sitecore.MediaFramework.Brightcove.Analytics
{
    public class PlayerEventTrigger : MediaFramework.Analytics.EventTrigger
    {
        protected override void InitEvents()
        {
            // ToString yields the enum member's name, so renaming a PlaybackEvents member also
            // changes the event name passed here.
            AddEvent(TemplateIDs.Account, PlaybackEvents.VideoProgress.ToString(), "Brightcove video progress is changed.");
            AddEvent(TemplateIDs.Account, PlaybackEvents.PlaybackStarted.ToString(), "Brightcove video is started.");
            AddEvent(TemplateIDs.Account, PlaybackEvents.PlaybackCompleted.ToString(), "Brightcove video is completed.");
            AddEvent(TemplateIDs.Account, PlaybackEvents.Error.ToString(), "Brightcove video playback error.");
        }
    }
}
