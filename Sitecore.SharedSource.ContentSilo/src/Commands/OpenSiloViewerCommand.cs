/*
 * Content editor command that opens the silo viewer page for the single selected item in a
 * closeable editor tab, or switches to that tab if it is already open.
 */
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Resources;
using Sitecore.Shell.Framework.Commands;
using Sitecore.Text;
using Sitecore.Web;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.SharedSource.ContentSilo.Commands
{
  public class OpenSiloViewerCommand : Command
  {
    #region Public methods
    public override void Execute(CommandContext context)
    {
      Assert.ArgumentNotNull(context, "context");

      if (context.Items.Length == 1)
      {
        // The posted editor-tabs value lists open tabs by command, so a match means the viewer is
        // already open and no second tab is made.
        if (WebUtil.GetFormValue("scEditorTabs").Contains("silo:OpenViewer"))
        {
          SheerResponse.Eval("scContent.onEditorTabClick(null, null, 'SiloViewer')");
          return;
        }

        var url = new UrlString("/sitecore modules/shell/silo/siloviewer.aspx");

        context.Items[0].Uri.AddToUrlString(url);

        UIUtil.AddContentDatabaseParameter(url);

        SheerResponse.Eval(new Sitecore.Web.UI.Framework.Scripts.ShowEditorTab { Command = "silo:OpenViewer", Header = Translate.Text("Silo Viewer"), Icon = Images.GetThemedImageSource("BusinessV2/16x16/data_view.png"), Url = url.ToString(), Id = "SiloViewer", Closeable = true }.ToString());
      }
    }
    #endregion
  }
}
