/*
 * Records video player activity as Sitecore analytics page events, driven by the query values
 * eventName, video (an embed code) and, for time reports, playheadTime and totalTime. Session
 * flags can suppress all recording. Otherwise the handler finds the media item by embed code in
 * the master database. It records an event only when the item's TriggerEvents or TriggerGoals
 * field links a simple event or goal item whose referenced item has the expected name.
 * Point-in-time and percentage goals are remembered in session under goal name, embed code and
 * configured value, so each is recorded once per session. TriggerEvent copies a page saved in
 * session onto the tracker before registering and submitting.
 */
using System;
using System.Web;
using System.Web.SessionState;
using Sitecore.Analytics;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Ooyala.Manager.Constants;
using Sitecore.Ooyala.Helpers;

namespace Sitecore.Ooyala.Analytics
{
    /// <summary>
    /// Summary description for PlayerRecording
    /// </summary>
    public class PlayerRecording : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Per-request state assigned at the start of ProcessRequest; the goal lookup overload and
        /// TriggerEvent read context, so they only work after ProcessRequest has set it.
        /// </summary>
        private HttpRequest request;
        private HttpResponse response;
        private HttpContext context;

        #region IHttpHandler Members
        /// <summary>
        /// Returning false keeps ASP.NET from reusing one instance across requests, which the
        /// instance fields above do not support.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// For a non-empty eventName, maps the name to one event or goal name. Unknown names, and
        /// videos without a matching linked event or goal, reach the end without recording
        /// anything; no response body is written in any case.
        /// </summary>
        public void ProcessRequest(HttpContext httpContext)
        {
            // implementeds HttpHandler interface
            Language currentLanguage = Globalization.GetCurrentLanguage();
            this.request = httpContext.Request;            
            this.response = httpContext.Response;
            this.context = httpContext;

            // recording
            #region PlayerRecording
            // Player recordings are all disabled during preview & edit
            // because multi-events would be recorded otherwise
            bool isNormal = true;
            // These defaults hold when the IsNormal session key is absent, so a session that never
            // set it still records events.
            bool isDebugging = false;
            if (this.context.Session[OoyalaConstants.Names.SessionKeys.IsNormal] != null)
            {
                isNormal = (bool)this.context.Session[OoyalaConstants.Names.SessionKeys.IsNormal];
                isDebugging = (bool)this.context.Session[OoyalaConstants.Names.SessionKeys.IsDebugging];
            }

            // A true value under IsRTERenderingInBackend also suppresses recording.
            bool renderingInBackend = false;
            if (this.context.Session["IsRTERenderingInBackend"] != null)
            {
                renderingInBackend = (bool)this.context.Session["IsRTERenderingInBackend"];
            }

            // All three conditions must hold; for example, IsNormal true with IsDebugging true
            // records nothing.
            if (isNormal && !isDebugging && !renderingInBackend)
            {
                // PlayerRecording
                string whichEvent = this.request.QueryString.Get("eventName");
                // The embed code is used both to find the media item and to build the session keys
                // for goals.
                string embed = this.request.QueryString.Get("video");

                if (!string.IsNullOrEmpty(whichEvent))
                {
                    // The item is searched under the media library of the master database,
                    // regardless of the context database.
                    Database master = Database.GetDatabase("master");
                    Item video = ItemHelper.GetItemByEmbedCodeInMediaContent(master.GetItem("/sitecore/media library"), embed, Templates.MediaElement.Embed);

                    // Add xDB pagevents only if there are events triggered in Sitecore
                    // (1) trigger event
                    switch (whichEvent)
                    {
                        // Each case first checks that the video links an event or goal with the
                        // matching name; the break inside the if leaves the switch, so nothing is
                        // recorded for that case.
                        case "PlayComplete":
                            {
                                Item eventTriggered = this.GetRealTriggeredEvent(video, "Play completed");
                                if (eventTriggered == null)
                                {
                                    break;
                                }
                                this.TriggerEvent("Play completed", Translate.TextByLanguage("[OOYALA] Play completed for: {0}", currentLanguage, string.Empty, new object[] { video[Templates.MediaElement.Name] }), embed, video[Templates.MediaElement.Name]);
                            }

                            break;
                        case "PlayheadTimeChanged":
                            {
                                Item eventTriggered = this.GetRealTriggeredEvent(video, "Playhead time changed");
                                if (eventTriggered == null)
                                {
                                    break;
                                }
                                // The raw query string value goes into the text unparsed and
                                // unrounded.
                                var playheadTime = this.request.QueryString.Get("playheadTime");

                                this.TriggerEvent("Playhead time changed", Translate.TextByLanguage("[OOYALA] Playhead time changed to {0} for: {1}", currentLanguage, string.Empty, new object[] { playheadTime, video[Templates.MediaElement.Name] }), embed, video[Templates.MediaElement.Name]);
                            }

                            break;
                        case "PlaybackAborted":
                            {
                                Item eventTriggered = this.GetRealTriggeredEvent(video, "Playback aborted");
                                if (eventTriggered == null)
                                {
                                    break;
                                }
                                var playbackTime = this.request.QueryString.Get("playheadTime");
                                this.TriggerEvent("Playback aborted", Translate.TextByLanguage("[OOYALA] Playback aborted at {0} for: {1}", currentLanguage, "+", new object[] { playbackTime, video[Templates.MediaElement.Name] }), embed, video[Templates.MediaElement.Name]);
                            }

                            break;
                        case "TheWholeVideoWasPlayed":
                            {
                                // This case searches TriggerGoals rather than TriggerEvents but
                                // records through the same TriggerEvent call.
                                Item eventGoal = this.GetRealTriggeredGoal(video, "The whole video was played", out Item triggeredAnchor);
                                if (eventGoal == null)
                                {
                                    break;
                                }
                                this.TriggerEvent("The whole video was played", Translate.TextByLanguage("[OOYALA] The whole video was played for: {0}", currentLanguage, string.Empty, new object[] { video[Templates.MediaElement.Name] }), embed, video[Templates.MediaElement.Name]);
                            }

                            break;
                        case "ProccessPlayheadTimeChanged":
                            {
                                // trigger goals
                                var playheadTime = this.request.QueryString.Get("playheadTime");
                                // totalTime is only used for the percentage goal further down.
                                var totalTime = this.request.QueryString.Get("totalTime");
                                // The playhead time is parsed with the invariant culture, and a
                                // missing or unparsable value records nothing; 12.6 rounds to
                                // 13.
                                float playheadTimeValue;
                                if (!float.TryParse(playheadTime, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out playheadTimeValue))
                                {
                                    break;
                                }

                                int playheadTimeInt = (int)Math.Round(playheadTimeValue);

                                // Matches only a linked goal whose PointInTime equals the rounded
                                // second. With PointInTime 30, a report of 29.6 (rounds to 30)
                                // records it, but 29.4 and 30.6 do not, so reports that skip over
                                // second 30 never record it.
                                Item eventGoal1 = this.GetRealTriggeredGoal(video, "The video was played to a certain point in time", playheadTimeInt, out Item triggeredAnchor1);
                                if (eventGoal1 != null)
                                {
                                    var currentValueString = triggeredAnchor1[Templates.PlayedToPointInTime.PointInTime];
                                    int currentValueInt = Convert.ToInt32(currentValueString);
                                    if (playheadTimeInt == currentValueInt)
                                    {
                                        // The key joins goal name, embed code and configured
                                        // value, so several reports that round to the same second
                                        // record the point only once per session per video.
                                        if (this.context.Session["The video was played to a certain point in time" + embed + currentValueString] == null)
                                        {
                                            this.context.Session["The video was played to a certain point in time" + embed + currentValueString] = true;
                                            this.TriggerEvent("The video was played to a certain point in time", Translate.TextByLanguage("[OOYALA] The video '{0}' was played to {1} s.", currentLanguage, string.Empty, new object[] { video[Templates.MediaElement.Name], playheadTimeInt.ToString() }), embed, video[Templates.MediaElement.Name]);
                                        }
                                    }
                                }

                                int totalTimeInt = (int)Math.Round(float.Parse(totalTime, System.Globalization.CultureInfo.InvariantCulture));
                                // Uses the already rounded playhead: 30.4 becomes 30, and with
                                // totalTime 120 this gives round(30 / 120 * 100) = 25.
                                int currentPercent = (int)Math.Round((double)playheadTimeInt / totalTimeInt * 100);
                                // The lookup gives a percentage goal that this report reaches or
                                // passes and that is not yet recorded, so a report that skips the
                                // exact percentage still records it.
                                Item eventGoal2 = this.GetRealTriggeredGoal(video, "A certain percentage of the video was played", currentPercent, out Item triggeredAnchor2);
                                if (eventGoal2 != null)
                                {
                                    var currentValueString = triggeredAnchor2[Templates.PercentageOfVideoPlayed.PercentageOfVideo];
                                    int currentValueInt = Convert.ToInt32(currentValueString);
                                    if (currentPercent >= currentValueInt)
                                    {
                                        // Setting this key makes the lookup skip this goal
                                        // afterwards. With goals of 25 and 50 linked, a report at
                                        // 60% records 25 now and records 50 on the next report
                                        // that is still at or past 50.
                                        if (this.context.Session["A certain percentage of the video was played" + embed + currentValueString] == null)
                                        {
                                            this.context.Session["A certain percentage of the video was played" + embed + currentValueString] = true;
                                            // The text names the configured value rather than
                                            // currentPercent, so a jump from 10% to 30% past a 25%
                                            // goal reports 25%.
                                            this.TriggerEvent("A certain percentage of the video was played", Translate.TextByLanguage("[OOYALA] {0}% of the video '{1}' was played.", currentLanguage, string.Empty, new object[] { currentValueString, video[Templates.MediaElement.Name] }), embed, video[Templates.MediaElement.Name]);
                                        }
                                    }
                                }
                            }

                            break;
                        default:
                            break;
                    }
                }
            }
            #endregion
        }
        #endregion

        #region PlayerRecording

        /// <summary>
        /// Returns the first linked event item named eventName, or null. Every non-empty ID in the
        /// pipe-separated field must parse and resolve, or this throws; an empty field yields
        /// null.
        /// </summary>
        private Item GetRealTriggeredEvent(Item video, string eventName)
        {
            Database master = Database.GetDatabase("master");
            string[] triggerEvents = video[Templates.Video.TriggerEvents].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string triggerEvent in triggerEvents)
            {
                // Each entry is a simple event item whose ItemOfEvent field holds the ID of the
                // event item that is compared by name.
                Item simpleEvent = master.GetItem(ID.Parse(triggerEvent));
                Item itemOfEvent = master.GetItem(ID.Parse(simpleEvent[Templates.SimpleEvent.ItemOfEvent]));
                if (itemOfEvent.Name == eventName)
                {
                    return itemOfEvent;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first linked goal item named goalName and sets triggered to the simple goal
        /// item that links it, whose fields hold the goal's settings. Both are null when nothing
        /// matches; entries that do not parse or resolve throw, as in GetRealTriggeredEvent.
        /// </summary>
        private Item GetRealTriggeredGoal(Item video, string goalName, out Item triggered)
        {
            Database master = Database.GetDatabase("master");
            string[] triggerGoals = video[Templates.Video.TriggerGoals].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string triggerGoal in triggerGoals)
            {
                Item simpleGoal = master.GetItem(ID.Parse(triggerGoal));
                Item itemOfGoal = master.GetItem(ID.Parse(simpleGoal[Templates.SimpleGoal.ItemOfGoal]));
                if (itemOfGoal.Name == goalName)
                {
                    triggered = simpleGoal;
                    return itemOfGoal;
                }
            }

            triggered = null;
            return null;
        }

        /// <summary>
        /// Like the overload above, but a goal counts only when its configured point in time equals
        /// currentValue, or its percentage is reached by currentValue and not yet recorded in this
        /// session; any other goal name never matches.
        /// </summary>
        private Item GetRealTriggeredGoal(Item video, string goalName, int currentValue, out Item triggered)
        {
            Database master = Database.GetDatabase("master");
            string[] triggerGoals = video[Templates.Video.TriggerGoals].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string triggerGoal in triggerGoals)
            {
                Item simpleGoal = master.GetItem(ID.Parse(triggerGoal));
                Item itemOfGoal = master.GetItem(ID.Parse(simpleGoal[Templates.SimpleGoal.ItemOfGoal]));
                if (itemOfGoal.Name == goalName)
                {
                    // A break here only leaves the switch, so the loop goes on to the next linked
                    // goal; the first goal, in field order, that passes its test is returned.
                    switch (goalName)
                    {
                        case "The video was played to a certain point in time":
                            if (currentValue == Convert.ToInt32(simpleGoal[Templates.PlayedToPointInTime.PointInTime]))
                            {
                                triggered = simpleGoal;
                                return itemOfGoal;
                            }

                            break;
                        case "A certain percentage of the video was played":
                            if (currentValue >= Convert.ToInt32(simpleGoal[Templates.PercentageOfVideoPlayed.PercentageOfVideo])
                                && this.context.Session[goalName + video[Templates.MediaElement.Embed] + simpleGoal[Templates.PercentageOfVideoPlayed.PercentageOfVideo]] == null)
                            {
                                triggered = simpleGoal;
                                return itemOfGoal;
                            }

                            break;
                        default:
                            break;
                    }
                }
            }

            triggered = null;
            return null;
        }

        private void TriggerEvent(string eventName, string text, string embedCode, string info)
        {
            // With analytics disabled, the call does nothing and raises no error.
            if (Settings.Analytics.Enabled)
            {
                // Fix the problem with target item url.
                // It can't be fixed normally, if editing or creating new xDB Event in Items tree
                var dataCurrentPage = (Sitecore.Analytics.Data.DataAccess.DataSets.VisitorDataSet.PagesRow)this.context.Session[Sitecore.Ooyala.Manager.Constants.OoyalaConstants.Names.SessionKeys.TrackerCurrentPage]; // pay attention about sessoin key
                // A cancelled saved page is not copied, and the event is then registered on the
                // tracker's current page as it stands.
                if (!dataCurrentPage.IsCancelled)
                {
                    if (dataCurrentPage.ItemId.ToString() != "00000000-0000-0000-0000-000000000000")
                    {
                        // Item, visit, device and URL fields of the saved page row are copied
                        // inside BeginEdit and EndEdit, so the event below carries that page's
                        // data rather than this handler request's.
                        Sitecore.Analytics.Tracker.CurrentPage.BeginEdit();
                        Sitecore.Analytics.Tracker.CurrentPage.ItemId = dataCurrentPage.ItemId;
                        Sitecore.Analytics.Tracker.CurrentPage.ItemLanguage = dataCurrentPage.ItemLanguage;
                        Sitecore.Analytics.Tracker.CurrentPage.ItemVersion = dataCurrentPage.ItemVersion;
                        Sitecore.Analytics.Tracker.CurrentPage.ItemArray = dataCurrentPage.ItemArray;
                        Sitecore.Analytics.Tracker.CurrentPage.DateTime = dataCurrentPage.DateTime;
                        Sitecore.Analytics.Tracker.CurrentPage.DeviceId = dataCurrentPage.DeviceId;
                        Sitecore.Analytics.Tracker.CurrentPage.Duration = dataCurrentPage.Duration;
                        Sitecore.Analytics.Tracker.CurrentPage.RowError = dataCurrentPage.RowError;
                        Sitecore.Analytics.Tracker.CurrentPage.VisitId = dataCurrentPage.VisitId;
                        Sitecore.Analytics.Tracker.CurrentPage.VisitPageIndex = dataCurrentPage.VisitPageIndex;
                        Sitecore.Analytics.Tracker.CurrentPage.VisitorId = dataCurrentPage.VisitorId;
                        Sitecore.Analytics.Tracker.CurrentPage.Data = dataCurrentPage.Data;
                        Sitecore.Analytics.Tracker.CurrentPage.PageId = dataCurrentPage.PageId;
                        Sitecore.Analytics.Tracker.CurrentPage.Url = dataCurrentPage.Url;
                        Sitecore.Analytics.Tracker.CurrentPage.UrlText = dataCurrentPage.UrlText;
                        Sitecore.Analytics.Tracker.CurrentPage.EndEdit();
                    }
                }

                // Register and Submit run for every call that gets past the analytics check,
                // whether or not the saved page was copied.
                Sitecore.Analytics.Tracker.CurrentPage.Register(eventName, text, embedCode, info);
                Sitecore.Analytics.Tracker.Submit();
            }
        }
        #endregion
    }
}
