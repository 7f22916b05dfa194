namespace Sitecore.Ooyala.Layouts.OoyalaVideoPlayer
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel RTEInfoUpdatePanel;

        protected global::System.Web.UI.WebControls.HiddenField RTEInfoHiddenField;
    }
}
