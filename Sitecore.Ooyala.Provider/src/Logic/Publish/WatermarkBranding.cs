/*
 * Plain settings holder for a watermark: its image URL, its click URL and an alpha value, with no
 * range check.
 */
namespace Sitecore.Ooyala.Provider.Logic.Publish
{
    public class WatermarkBranding
    {
        #region Properties
        public string ImageUrl { get; set; }
        public string ClickUrl { get; set; }
        public float Alpha { get; set; }
        #endregion
    }
}
