namespace Sitecore.Video.Brightcove.Website.EditorTabs
{
    public partial class BrightcoveVideoPreviewTab
    {
        protected global::Sitecore.Video.Brightcove.UI.VideoPlayer vpPlayer;

        protected global::System.Web.UI.WebControls.Literal ltlMessage;

        protected global::System.Web.UI.WebControls.Literal ltlError;
    }
}
