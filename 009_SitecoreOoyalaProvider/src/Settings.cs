using System;
using System.Xml;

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
      string executingApplicationPath = AppDomain.CurrentDomain.BaseDirectory;
      // Keeps the path up to and including "\Website\" (9 characters); without that folder the
      // index is -1 and the prefix is empty.
      string sitecorePath = executingApplicationPath.Substring(0, executingApplicationPath.IndexOf(@"\Website\") + 9);
      XmlDocument xmlDoc = new XmlDocument();
      // No resolver, so external DTDs and entities are not fetched while loading.
      xmlDoc.XmlResolver = null;
      xmlDoc.Load(sitecorePath + @"App_Config\Include\Sitecore.Ooyala.config");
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
