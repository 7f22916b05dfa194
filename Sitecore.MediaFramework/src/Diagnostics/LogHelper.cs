/*
 * Every method puts Prefix before the message and hands it, with the owner, to Sitecore's Log at
 * error or warn level.
 */
namespace Sitecore.MediaFramework.Diagnostics
{
  using System;

  using Sitecore.Diagnostics;

  /// <summary>
  /// Writes the media framework's messages to the host log.
  /// </summary>
  public static class LogHelper
  {
    private const string Prefix = "Media Framework: ";

    /// <summary>
    /// Logs with a null exception; the overload below records one.
    /// </summary>
    public static void Error(string message, object owner)
    {
      Log.Error(Prefix + message, null, owner);
    }

    public static void Error(string message, object owner, Exception exception)
    {
      Log.Error(Prefix + message, exception, owner);
    }

    public static void Warn(string message, object owner)
    {
      Log.Warn(Prefix + message, null, owner);
    }
  }
}
