using System;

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

        #region Properties
        public string EmbedCode { get; private set; }
        public DateTime UpdatedAt { get; private set; }
        #endregion
    }
}
