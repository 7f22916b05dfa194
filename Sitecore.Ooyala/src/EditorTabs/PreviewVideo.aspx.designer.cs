namespace Sitecore.Ooyala.EditorTabs
{
    public partial class PreviewVideo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PreviewTitle;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl VideoContainer;
    }
}
