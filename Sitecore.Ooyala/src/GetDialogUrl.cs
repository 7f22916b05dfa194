/*
 * When the rendering that is being given a datasource has one fixed ID, its datasource dialog URL
 * is rewritten to open the player wizard instead of the standard select dialog.
 */
namespace Sitecore.Ooyala 
{
  using Sitecore.Data;
  using Sitecore.Pipelines.GetRenderingDatasource;

  public class GetDialogUrl 
  {
    public void Process(GetRenderingDatasourceArgs args)
    {
      if (args != null && args.RenderingItem != null && args.RenderingItem.ID == ID.Parse("{3566D48A-EC0C-491C-A36F-A210A5C48D75}"))
      {
        args.DialogUrl = args.DialogUrl.Replace("Sitecore.Shell.Applications.Dialogs.SelectRenderingDatasource",
                                                "InsertPlayerWizard");
      }
    }
  }
}
