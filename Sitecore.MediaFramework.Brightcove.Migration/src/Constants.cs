/*
 * Groups the string constants used by the migration. Video holds parameter and attribute names
 * found in legacy embed markup. OldTemplatesIDs holds the template IDs of legacy items that
 * LinksMigrator replaces. Names holds item field names and rendering parameter names.
 */
namespace Sitecore.MediaFramework.Brightcove.Migration
{
  using Data;

  public class Constants
  {
    public class StringValues
    {
      /// <summary>
      /// Migrator reads VideoId, PlaylistIdsAsString, PlayerID, Width and Height from the parsed
      /// embed-code query string. Src names the attribute that holds that URL on nodes that are not
      /// links.
      /// </summary>
      public class Video
      {
        public const string ID = "id";

        public const string EmbedCode = "embedCode";

        public const string BackgroundColor = "BackgroundColor";

        public const string Database = "database";

        public const string ObjectTagId = "ObjectTagId";

        public const string PlaylistIdsAsString = "PlaylistIdsAsString";

        public const string BackGroundColorObj = "bgcolor";

        public const string Width = "Width";

        public const string Height = "Height";

        public const string PlayerID = "PlayerID";

        public const string VideoPlayer = "@videoPlayer";

        public const string IsVid = "isVid";

        public const string AutoStart = "AutoStart";

        public const string IsUI = "isUI";

        public const string DynamicStreaming = "dynamicStreaming";

        public const string WMode = "WMode";

        public const string VideoId = "VideoId";

        public const string TemplateLoadHandler = "templateLoadHandler";

        public const string IncludeAPI = "includeAPI";

        public const string HtmlFallback = "HtmlFallback";

        public const string Scrolling = "scrolling";

        public const string Src = "src";

        public const string Style = "style";

        public const string PlaylistId = "PlaylistId";

        public const string PlaylistType = "PlaylistType";

        public const string IFrame = "iframe";
      }

      /// <summary>
      /// LinksMigrator compares these with item.TemplateID.ToString() by plain string equality.
      /// They must keep the braced, uppercase form, or no legacy item would match and no link would
      /// be rewritten.
      /// </summary>
      public class OldTemplatesIDs
      {
        public const string Video = "{5A2C6142-4BCE-4546-9392-64E25F0CE5CE}";

        public const string Playlist = "{B43E8881-DAD6-42A7-B091-7165184DB1D1}";

        public const string Player = "{DF96351F-57ED-4C37-93BB-9E0BE8EE2D44}";

        public const string VideoRendering = "{C2124624-F14B-4491-9FF0-149A19F7D41D}";

        public const string PlaylistRendering = "{3A8BFA15-A9DC-4E02-B4EE-6D93C5D03BFD}";
      }
    }

    public class Names
    {
      /// <summary>
      /// LinksMigrator reads "Player ID" from legacy player items and from the parent of rendering
      /// items, and reads "ID" from legacy video and playlist items.
      /// </summary>
      public class ItemFields
      {
        public const string Embed = "Embed";

        public const string Video = "Video";

        public const string Playlist = "Playlist";

        public const string ID = "ID";

        public const string PlayerID = "Player ID";

        public const string Renderings = "__Renderings";
      }

      public class RenderingsParameters
      {
        public const string Width = "Width";

        public const string Height = "Height";
      }
    }

  }
}
