namespace Sitecore.Video.Brightcove.Communication
{
    /// <summary>
    /// Player window modes; BaseVideoForm parses combobox headers into these case-insensitively.
    /// </summary>
    public enum WModeOptions
    {
        Window,
        Transparent,
        Opaque,
    }
}
