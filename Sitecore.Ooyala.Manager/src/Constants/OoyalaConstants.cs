/*
 * Holds the strings by which the module finds and reads content: template full names, item paths,
 * field names, session keys, analytics names and template IDs. Code elsewhere tests items by plain
 * string equality against these values, such as Template.FullName == VideoTemplateFullName. A
 * value that differs from the real content tree by even one character makes those tests quietly
 * match nothing. The nested static classes only group the constants and hold no state.
 */
using System;
using System.Collections.Generic;

namespace Sitecore.Ooyala.Manager.Constants
{
  public class OoyalaConstants
  {
    /// <summary>
    /// With Flags, All has the value 0, Video 1 and Channel 2; a test such as HasFlag(All) is true
    /// for every value.
    /// </summary>
    [Flags]
    public enum MediaType
    {
      All,
      Video,
      Channel
    }

    /// <summary>
    /// Must match the template name that GetEmptyBuckets uses as a literal, or empty bucket cleanup
    /// and any code using this constant will differ.
    /// </summary>
    public const string BucketsTemplateFullName = "System/Item Buckets/Bucket";
    /// <summary>
    /// When AccountHelper.GetAccountItems gets a null root, it loads the item at this path from the
    /// master database and searches all of that item's descendants for account items.
    /// </summary>
    public const string MediaItemPath = "/sitecore/media library";
    public const string TemplatesPath = "/sitecore/templates";
    /// <summary>
    /// AccountHelper.GetAccountItem returns the nearest ancestor with this template, and
    /// GetAccountItems returns every descendant with it. Changing this value changes which items
    /// count as accounts in both methods.
    /// </summary>
    public const string AccountTemplateFullName = "Ooyala/Ooyala Account";
    public const string MediaElementTemplateFullName = "Ooyala/Ooyala Media Element";
    public const string OoyalaItemPath = "/sitecore/media library/Ooyala";
    /// <summary>
    /// Together with ChannelTemplateFullName, this value picks the items that the asset sync
    /// compares and updates. During the sync, a media item with this template and no embed code is
    /// kept only while its upload status exists and is not canceled.
    /// </summary>
    public const string VideoTemplateFullName = "Ooyala/Ooyala Video";
    public const string ChannelTemplateFullName = "Ooyala/Ooyala Channel";
    /// <summary>
    /// Under each account, the sync looks for exactly one child with this template and creates it
    /// when none exists.
    /// </summary>
    public const string MediaContentTemplateFullName = "Ooyala/Media Content";
    public const string PlayersListTemplateFullName = "Ooyala/Players List";
    public const string MediaPlayerTemplateFullName = "Ooyala/Ooyala Video Player";
    public const string FolderTemplateFullName = "System/Templates/Template Folder";
    public const string ChannelRootTemplateFullName = "Ooyala/Alphabetical Structure Templates/Channel Root";
    public const string VideoRootTemplateFullName = "Ooyala/Alphabetical Structure Templates/Video Root";
    public const string LetterFolderForChannelTemplateFullName = "Ooyala/Alphabetical Structure Templates/Letter Folder For Channel";
    public const string LetterFolderForVideoTemplateFullName = "Ooyala/Alphabetical Structure Templates/Letter Folder For Video";
    public const string LabelsListTemplateFullName = "Ooyala/Labels List";
    public const string LabelsTemplateFullName = "Ooyala/Ooyala Label";

    public static class Names
    {
      public static class SettingsFields
      {
        public const string MaxNumberOfMetadataTyping = "Max number of typing values in metadata";
        public const string ItemsNumberPerPage = "ItemsNumberPerPage";
      }
      public static class SessionKeys
      {
        public const string TrackerCurrentPage = "Ooyala_TrackerCurrentPage";
        public const string IsNormal = "OoyalaPage_IsNormal";
        public const string IsDebugging = "OoyalaPage_IsDebugging";
        public const string IsEdit = "OoyalaPage_IsEdit";
        public const string IsPreview = "OoyalaPage_IsPreview";
        public const string IsRTERenderingInBackend = "IsRTERenderingInBackend";
        // Followed by the datasource's ID: the player size that the page editor gives a rendering it inserts.
        public const string SCOoyalaIsertedRenderingWidth = "SCOoyalaIsertedRenderingWidth";
        public const string SCOoyalaIsertedRenderingHeight = "SCOoyalaIsertedRenderingHeight";
      }
      /// <summary>
      /// These are bare template names without the "Ooyala/" folder prefix. They cannot be swapped
      /// for the full-name constants above in tests against Template.FullName.
      /// </summary>
      public static class Templates
      {
        public const string Video = "Ooyala Video";
        public const string Channel = "Ooyala Channel";
        public const string VideoPlayer = "Ooyala Video Player";
        public const string Label = "Ooyala Label";
      }

      public static class Events
      {
        public const string PlayCompleted = "Play completed";
        public const string PlayheadTimeChanged = "Playhead time changed";
        public const string PlaybackAborted = "Playback aborted";
      }

      public static class Goals
      {
        public const string WholeVideoWasPlayed = "The whole video was played";
        public const string PlayedToPointInTime = "The video was played to a certain point in time";
        public const string PercentageOfVideoPlayed = "A certain percentage of the video was played";
      }

      public static class AnalyticsAssortment
      {
        public const string ItemOfEvent = "Item of event";
        public const string ItemOfGoal = "Item of goal";
        public const string PointInTime = "Point in time";
        public const string PercentageOfVideoPlayed = "Percentage of video played";
      }

      /// <summary>
      /// The asset sync reads its UpdatedAt field through a literal in its own code, not through a
      /// constant in this class.
      /// </summary>
      public static class MediaFields
      {
        /// <summary>
        /// Item field that stores the service's embed code; the sync uses it to match items to
        /// service operations.
        /// </summary>
        public const string EmbedCode = "Embed";
        public const string VideoList = "VideoList";
        public const string Name = "Name";
        public const string Description = "Description";
        public const string Metadata = "Custom Metadata";
        public const string Status = "Status";
        public const string PreviewImageUrl = "Preview Image Url";
        public const string TriggerEvents = "Trigger Events";
        public const string TriggerGoals = "Trigger Goals";

      }
    }
    public static class Paths
    {
      public const string ContentManager = "/sitecore/shell/Applications/Content Manager/default.aspx";
      public const string OoyalaPlayer = "http://player.ooyala.com/player.js";

      public static class Items
      {
        public const string Settings = "/sitecore/system/Modules/Ooyala/Settings";
      }
    }

    /// <summary>
    /// Stored as strings in braced GUID form. Code comparing them with an item's TemplateID, such
    /// as the GetAccountRootItem overload that takes an ID, needs an ID built from these strings.
    /// </summary>
    public static class TemplatesID
    {
      public const string Video = "{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}";
      public const string Channel = "{C65C1931-8EA9-413A-A613-5FF7F4E669EB}";
    }
  }
}
