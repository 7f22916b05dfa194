/*
 * Extends the object-tag builder so that the rendered player gets a secureConnections parameter
 * set to true, added after the base parameters.
 */
namespace Support.Brightcove.Pipelines.RenderPlayer
{
  using System.Collections.Generic;
  using System.Xml.Linq;
  using Sitecore.Video.Brightcove.Pipelines.RenderPlayer;

  public class GetObjectTagHttps : GetObjectTag
  {
    protected override List<XElement> GetParamTags(RenderPlayerArgs args)
    {
      var paramTags = base.GetParamTags(args);

      paramTags.Add(this.GetParamTag("secureConnections", true));

      return (paramTags);
    }
  }
}
