/*
 * Plain settings holder for scrubber branding: an image URL and whether it always shows.
 */
namespace Sitecore.Ooyala.Provider.Logic.Publish
{
    public class ScrubberBranding
    {
        #region Properties
        public bool AlwaysShow { get; set; }
        public string ImageUrl { get; set; }
        #endregion
    }
}
