/*
 * Wraps Sitecore logging with a fixed "Brightcove Connect *** " prefix. Error and Warning always
 * write, while Info writes only when the Brightcove.Diagnostics.Debug setting equals "true".
 */
using Sitecore.Configuration;

namespace Sitecore.Video.Brightcove.Diagnostics
{
  public class Log
  {
    private static bool? isDebug;

    public static bool? IsDebug
    {
      get
      {
        // The setting is cached after the first read, so later changes to it are not seen. The
        // match is case-sensitive, so "True" leaves debug off.
        return isDebug ?? (isDebug = Settings.GetSetting("Brightcove.Diagnostics.Debug").Equals("true"));
      }
    }

    public static void Info(string message)
    {
      if (IsDebug.HasValue && IsDebug.GetValueOrDefault())
      {
        global::Sitecore.Diagnostics.Log.Info(string.Format("Brightcove Connect *** {0}", message), new object());
      }
    }

    public static void Error(string message)
    {
      global::Sitecore.Diagnostics.Log.Error(string.Format("Brightcove Connect *** {0}", message), new object());
    }

    public static void Warning(string message)
    {
      global::Sitecore.Diagnostics.Log.Warn(string.Format("Brightcove Connect *** {0}", message), new object());
    }
  }
}
