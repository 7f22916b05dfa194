using System.Xml;
using Sitecore.IO;

namespace Sitecore.Ooyala.Provider
{
  /// <summary>
  /// APIBaseUrl is read once, on first use of this class, from the include config below the site's
  /// Website folder.
  /// </summary>
  public class Settings
  {
    public readonly static string APIBaseUrl;
    public const string AssetsPath = "/v2/assets";
    public const string PlayersPath = "/v2/players";
    public const string LabelsPath = "/v2/labels";

    static Settings()
    {
      XmlDocument xmlDoc = new XmlDocument();
      // No resolver, so external DTDs and entities are not fetched while loading.
      xmlDoc.XmlResolver = null;
      // The include file is found under the site's web root (its Website folder), as the host maps it.
      xmlDoc.Load(FileUtil.MapPath(@"App_Config\Include\Sitecore.Ooyala.config"));
      var settings = xmlDoc.GetElementsByTagName("settings");
      // Only the first settings element is read, and each child with attributes must have a "name"
      // attribute.
      foreach (XmlNode item in settings[0].ChildNodes)
      {
        if (item.Attributes != null)
        {
          switch (item.Attributes["name"].Value)
          {
            case "Ooyala.APIBaseUrl":
              APIBaseUrl = item.Attributes["value"].Value;
              break;
          }
        }
      }
    }
  }
}
