namespace Sitecore.Video.Brightcove.Website.EditorTabs
{
    public partial class BrightcoveVideoLibraryTab
    {
        protected global::System.Web.UI.WebControls.Literal ltlTotalVideos;

        protected global::System.Web.UI.WebControls.Button btnUpdate;

        protected global::System.Web.UI.WebControls.Button btnProcessQueue;

        protected global::System.Web.UI.WebControls.Panel pnlUpload;

        protected global::Sitecore.Video.Brightcove.UI.VideoAddUpdate uvVideo;

        protected global::System.Web.UI.WebControls.Button btnAddVideo;

        protected global::System.Web.UI.WebControls.Label lblSingleMessage;

        protected global::System.Web.UI.WebControls.Literal ltlUpdateMessage;

        protected global::System.Web.UI.WebControls.Literal ltlError;

        protected global::Telerik.Web.UI.RadScriptManager rsmUploadMultipleVideos;

        protected global::Telerik.Web.UI.RadUpload ruUploadMultipleVideos;

        protected global::System.Web.UI.WebControls.Button btnAddMultipleVideos;

        protected global::System.Web.UI.WebControls.Label lblMultipleMessage;
    }
}
