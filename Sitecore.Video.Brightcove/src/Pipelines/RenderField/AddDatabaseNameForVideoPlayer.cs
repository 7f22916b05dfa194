/*
 * For rich text fields, rewrites links to the Brightcove player page so that they carry the item's
 * database name. For example, an item from the web database turns "...Default.aspx?embedCode="
 * into "...Default.aspx?database=web&embedCode=". Replace changes every occurrence, and links that
 * already carry a database parameter do not match.
 */
namespace Sitecore.Video.Brightcove.Pipelines.RenderField
{
  using Sitecore.Diagnostics;
  using Sitecore.Pipelines.RenderField;

  public class AddDatabaseNameForVideoPlayer
  {
    public virtual void Process(RenderFieldArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      if (args.FieldTypeKey != "rich text")
      {
        return;
      }

      var firstPart = args.Result.FirstPart;
      var substitute = string.Format("/sitecore modules/Web/Brightcove/Player/Default.aspx?database={0}&embedCode=", args.Item.Database.Name);
      var replacedFirstPart = firstPart.Replace("/sitecore modules/Web/Brightcove/Player/Default.aspx?embedCode=", substitute);
      args.Result.FirstPart = replacedFirstPart;
    }
  }
}
