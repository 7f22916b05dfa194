using System;
using Sitecore.Data.Items;

namespace Sitecore.Ooyala.Provider.Logic.MediaObjects
{
    /// <summary>
    /// Pairs an embed code with its update time. Both are set only in the constructor.
    /// </summary>
    public class CarcassElement
    {
        public CarcassElement(string embedCode, DateTime updatedAt)
        {
            EmbedCode = embedCode;
            UpdatedAt = updatedAt;
        }

        /// <summary>
        /// Reads the embed code and update time from a media item; an empty or unreadable time gives
        /// DateTime.MinValue.
        /// </summary>
        public CarcassElement(Item item)
        {
            DateTime updatedAt;
            DateTime.TryParse(item[Templates.MediaElement.UpdatedAt], out updatedAt);
            EmbedCode = item[Templates.MediaElement.Embed];
            UpdatedAt = updatedAt;
        }

        #region Properties
        public string EmbedCode { get; private set; }
        public DateTime UpdatedAt { get; private set; }
        #endregion
    }
}
