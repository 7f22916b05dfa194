namespace Sitecore.SharedSource.BrightcoveIntegration.Website.layouts.testing
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Sitecore.SharedSource.BrightcoveIntegration.UI.VideoPlayer vpPlayer;
    }
}
