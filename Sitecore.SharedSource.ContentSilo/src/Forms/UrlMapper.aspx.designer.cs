namespace Sitecore.SharedSource.ContentSilo.Forms
{
  public partial class UrlMapper
  {
    protected global::System.Web.UI.WebControls.TextBox DatabaseName;

    protected global::System.Web.UI.WebControls.Button RunButton;

    protected global::System.Web.UI.WebControls.TextBox StartPath;
  }
}
