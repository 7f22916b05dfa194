/*
 * Holds string keys and content-tree paths in nested classes for Brightcove video markup, player
 * parameters and settings folders. The classes carry no state, and every value is a compile-time
 * constant.
 */
using System;

namespace Sitecore.Video.Brightcove
{
    public class Constants
    {
        public Constants()
        {}

        public class StringValues
        {
            public StringValues()
            {}

            public class Video
            {
                public Video()
                { }

                /// <summary>
                /// Key values mix casing and prefixes exactly as they are matched elsewhere, so
                /// they must not be normalized.
                /// </summary>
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
                /// <summary>
                /// The leading @ is part of the key's value.
                /// </summary>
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
        }

        public class Paths
        {
            public Paths()
            {}

            /// <summary>
            /// Absolute item paths under the media library; they must match where the settings
            /// folders actually sit in the content tree.
            /// </summary>
            public class Items
            {
                public const string EconomicsRoot = "/sitecore/media library/Modules/Brightcove Media/Settings/Economics";
                public const string ImageTypesRoot = "/sitecore/media library/Modules/Brightcove Media/Settings/Image Type";
                public const string PlaylistType = "/sitecore/media library/Modules/Brightcove Media/Settings/Playlist Type";
            }
        }
    }
}
