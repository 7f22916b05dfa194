/*
 * Holds the string keys shared by the migration code: query string keys and HTML names used when
 * reading old player URLs, item field names, rendering parameter names, and the template IDs of
 * the old Ooyala items.
 */
using Sitecore.MediaFramework.Ooyala.Migration.Migrators;

namespace Sitecore.MediaFramework.Ooyala.Migration
{
  public class Constants
  {
    public class StringValues
    {
      public class Video
      {
        public const string ID = "id";
        /// <summary>
        /// These Video keys are matched against the old player URL's query string; FindMediaItem
        /// reads the embed code under this key.
        /// </summary>
        public const string EmbedCode = "embedCode";
        public const string Embed = "Embed";
        public const string Width = "Width";
        public const string Height = "Height";
        public const string AutoStart = "AutoStart";
        public const string Src = "src";
        public const string Style = "style";
        public const string IFrame = "iframe";
      }

      public class OldTemplatesIDs
      {
        public const string Video = "{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}";
        public const string Channel = "{C65C1931-8EA9-413A-A613-5FF7F4E669EB}";
        public const string Player = "{6C240DE6-045B-4BD4-B465-D9CF6B0D573C}";
        public const string Label = "{27688BF8-B60C-4A6E-93B0-599B7BDC0CFF}";
      }
    }

    public class Names
    {
      public class ItemFields
      {
        public const string Embed = "Embed";
        public const string EmbedCode = "EmbedCode";
        public const string Id = "Id";
        public const string ID = "ID";
        /// <summary>
        /// Name of the layout field that MigrationProvider hands to the renderings migrator.
        /// </summary>
        public const string Renderings = "__Renderings";
      }

      public class RenderingsParameters
      {
        /// <summary>
        /// Also read as query string keys when sizing the new player.
        /// </summary>
        public const string Width = "Width";
        public const string Height = "Height";
      }
    }
  }
}
