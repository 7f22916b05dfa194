/*
 * Registers four Ooyala playback events with the base trigger, each keyed to the same account
 * template ID with a description.
 */
using Sitecore.MediaFramework.Analytics;

namespace Sitecore.MediaFramework.Ooyala.Analytics
{
    public class PlayerEventTrigger : EventTrigger
    {
        protected override void InitEvents()
        {
            // Event names come from the enum's ToString, so renaming a PlaybackEvents member
            // changes the registered event name.
            AddEvent(TemplateIDs.Account, PlaybackEvents.Start.ToString(), "Ooyala video is started.");
            AddEvent(TemplateIDs.Account, PlaybackEvents.Finish.ToString(), "Ooyala video is completed.");
            AddEvent(TemplateIDs.Account, PlaybackEvents.TimeChanged.ToString(), "Ooyala video progress is changed.");
            AddEvent(TemplateIDs.Account, PlaybackEvents.Error.ToString(), "Ooyala video playback error.");
        }
    }
}
