namespace Sitecore.Video.Brightcove.Website.EditorTabs
{
    public partial class BrightcoveVideoImagesTab
    {
        protected global::Sitecore.Video.Brightcove.UI.ImageAdd iaAdd;

        protected global::System.Web.UI.WebControls.Button btnAddImage;

        protected global::System.Web.UI.WebControls.Panel pnlImageMessage;

        protected global::System.Web.UI.WebControls.Literal ltlImageMessage;

        protected global::System.Web.UI.WebControls.Panel pnlThumb;

        protected global::System.Web.UI.WebControls.Image imgThumb;

        protected global::System.Web.UI.WebControls.Panel pnlStill;

        protected global::System.Web.UI.WebControls.Image imgStill;

        protected global::System.Web.UI.WebControls.Literal ltlError;
    }
}
