namespace Sitecore.Ooyala.EditorTabs
{
    public partial class PreviewImages
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PreviewTitle;

        protected global::System.Web.UI.WebControls.Image SelectedPreviewImg;

        protected global::System.Web.UI.WebControls.TextBox SelectedImageTimeBox;

        protected global::System.Web.UI.WebControls.Button SaveButton;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl GalleryBox;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl flip;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ImageCounter;
    }
}
