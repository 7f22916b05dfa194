/*
 * Handles page-editor rendering inserts. When the inserted datasource has a width waiting in the
 * session, it writes that width and the matching height as the Width and Height parameters of the
 * inserted rendering on the device. The session entries are keyed by a prefix plus the datasource
 * ID and are removed once read, so each stored size applies to a single insert.
 */
namespace Sitecore.Ooyala.Pipelines
{
  using System.Linq;
  using System.Text;
  using System.Web;
  using Sitecore.Diagnostics;
  using Sitecore.Layouts;
  using Sitecore.Ooyala.Manager.Constants;
  using Sitecore.Pipelines;
  using Sitecore.Pipelines.ExecutePageEditorAction;
  using Sitecore.Web;

  public class InsertRendering : Sitecore.Pipelines.ExecutePageEditorAction.InsertRendering
  {
    public void Process(PipelineArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      IInsertRenderingArgs insertRenderingArgs = args as IInsertRenderingArgs;
      if (insertRenderingArgs != null)
      {
        var item = insertRenderingArgs.RenderingItem;
        Assert.IsNotNull(item, "renderingItem");

        string placeholderKey = insertRenderingArgs.PlaceholderKey;
        Assert.IsNotNullOrEmpty(placeholderKey, "placeholderKey");

        RenderingDefinition renderingDefinition = new RenderingDefinition
        {
          ItemID = item.ID.ToString(),
          Placeholder = placeholderKey
        };

        if (insertRenderingArgs.Datasource != null)
        {
          renderingDefinition.Datasource = insertRenderingArgs.Datasource.Paths.FullPath;
        }

        // Only the width entry decides whether a size is applied. The height is read under the
        // same datasource ID and may be null.
        if (insertRenderingArgs.Datasource != null &&
            HttpContext.Current.Session[OoyalaConstants.Names.SessionKeys.SCOoyalaIsertedRenderingWidth +
                                         insertRenderingArgs.Datasource.ID] != null)
        {
          var widthValue = (string) HttpContext.Current.Session[OoyalaConstants.Names.SessionKeys.SCOoyalaIsertedRenderingWidth +
                                                                insertRenderingArgs.Datasource.ID];
          var heightValue = (string) HttpContext.Current.Session[OoyalaConstants.Names.SessionKeys.SCOoyalaIsertedRenderingHeight +
                                                                 insertRenderingArgs.Datasource.ID];

          // Both entries are removed right after they are read, so a later insert of the same
          // datasource starts without a stored size.
          HttpContext.Current.Session.Remove(OoyalaConstants.Names.SessionKeys.SCOoyalaIsertedRenderingWidth +
                                             insertRenderingArgs.Datasource.ID);
          HttpContext.Current.Session.Remove(OoyalaConstants.Names.SessionKeys.SCOoyalaIsertedRenderingHeight +
                                             insertRenderingArgs.Datasource.ID);

          var nameValueCollection =
            WebUtil.ParseUrlParameters(string.IsNullOrEmpty(renderingDefinition.Parameters)
                                         ? string.Empty
                                         : renderingDefinition.Parameters);

          // An existing key is overwritten and a missing one is added, so each key ends up with
          // one value.
          if (nameValueCollection["Width"] == null)
          {
            nameValueCollection.Add("Width", widthValue);
          }
          else
          {
            nameValueCollection["Width"] = widthValue;
          }

          if (nameValueCollection["Height"] == null)
          {
            nameValueCollection.Add("Height", heightValue);
          }
          else
          {
            nameValueCollection["Height"] = heightValue;
          }

          // Rebuilds the query string. For example, Width 640 and Height 360 give
          // "Width=640&Height=360&".
          StringBuilder sb = new StringBuilder();
          foreach (string key in nameValueCollection.AllKeys)
          {
            sb.Append(key);
            sb.Append("=");
            sb.Append(nameValueCollection[key]);
            sb.Append("&");
          }

          // The collection holds at least Width and Height at this point, so there is always a
          // trailing ampersand to cut.
          sb.Remove(sb.Length - 1, 1);

          // The parameters are written to the rendering that the insert added: the device's last one
          // of the rendering item, so an earlier one of the same rendering keeps its size.
          var newRenderingDefinintion = insertRenderingArgs.Device.Renderings.Last(r => r.ItemID == insertRenderingArgs.RenderingItem.ID.ToString());
          newRenderingDefinintion.Parameters = sb.ToString();
        }
      }
    }
  }
}
