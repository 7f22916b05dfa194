namespace Sitecore.SharedSource.BrightcoveIntegration.Website.layouts.testing
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Sitecore.Video.Brightcove.UI.VideoPlayer vpPlayer;
    }
}
