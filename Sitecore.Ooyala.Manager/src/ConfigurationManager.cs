using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml;
using System.IO;
using System.Configuration;
using System.Web.Configuration;
using Sitecore.IO;

namespace Sitecore.Ooyala.Manager
{
  /// <summary>
  /// Reads the largest allowed upload size from the web configuration files.
  /// </summary>
  public class ConfigurationManager
  {

    /// <summary>
    /// This list is static and is cleared at the start of every call, so the minimum covers only
    /// the values read on that call.
    /// </summary>
    private static readonly List<int> Settings = new List<int>();


    /// <summary>
    /// Returns the smallest of the stream buffer size, requestLengthDiskThreshold and
    /// maxAllowedContentLength that are present. A value that fails to parse is added as 0. If none
    /// of the three is present, Min throws on the empty list.
    /// </summary>
    public static int GetMaxFileSize()
    {
      InitConfigDocuments();
      Settings.Clear();
      
      //Get sitecore value 
      var streamBufferNode = (XmlElement)webConfig.SelectSingleNode("//sitecore//settings//setting[@name='Media.StreamBufferSize']");
      var streamBufferValue = streamBufferNode == null ? string.Empty : streamBufferNode.GetAttribute("value");

      //Get httpRuntime value 
      var httpRuntimeNode = (XmlElement)webConfig.SelectSingleNode("//system.web//httpRuntime");
      var httpRuntimeValue = httpRuntimeNode == null ? string.Empty : httpRuntimeNode.GetAttribute("requestLengthDiskThreshold");
    
      //Get maxAllowedContentLength 
      var systemWebServerNode = (XmlElement)webConfig.SelectSingleNode("//system.webServer//security//requestFiltering//requestLimits");
      var systemWebServerValue = systemWebServerNode == null ? string.Empty : systemWebServerNode.GetAttribute("maxAllowedContentLength");

      if (!string.IsNullOrEmpty(streamBufferValue))
      {
        int sitecoreSize;
        int.TryParse(streamBufferValue, out sitecoreSize);
        Settings.Add(sitecoreSize);
      }
      
      if (!string.IsNullOrEmpty(systemWebServerValue))
      {
        long webServerSize;
        long.TryParse(systemWebServerValue, out webServerSize);
        Settings.Add((int)Math.Min(webServerSize, int.MaxValue));
      }
      
      if (!string.IsNullOrEmpty(httpRuntimeValue))
      {
        int httpRuntimeSize;
        int.TryParse(httpRuntimeValue, out httpRuntimeSize);
        Settings.Add(httpRuntimeSize);
      }
      
      //Choose the min value from sitecore/system.web/system.webServer
      return Settings.Min();
      
    }

    static private string webConfigPath;
    static private string appConfigPath;
    static private XmlDocument webConfig;
    static private XmlDocument appConfig;

    /// <summary>
    /// Reloads both files on every call: the web root's web.config and the include file under it,
    /// found as the host maps the site's paths.
    /// </summary>
    private static void InitConfigDocuments()
    {
      try
      {
        webConfigPath = FileUtil.MapPath("web.config");

        appConfigPath = FileUtil.MapPath(@"App_Config\Include\Sitecore.Ooyala.config");

        appConfig = new XmlDocument();
        appConfig.Load(appConfigPath);
        webConfig = new XmlDocument();
        webConfig.Load(webConfigPath);

      }
      catch (FileNotFoundException e)
      {
        throw new Exception("No configuration file found.", e);
      }

    }

  }
}
