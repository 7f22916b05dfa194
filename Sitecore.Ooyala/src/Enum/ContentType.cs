namespace Sitecore.Ooyala.Enum
{
    /// <summary>The content type.</summary>
    public enum ContentType
    {
        /// <summary>The all.</summary>
        All, 

        /// <summary>The media elements.</summary>
        MediaElements, 

        /// <summary>The channel.</summary>
        Channel, 

        /// <summary>The video.</summary>
        Video,
       
        /// <summary>The players.</summary>
        Players,

        /// <summary>The label.</summary>
        Label,
    }
}
