/*
 * Carries only a message; RenderingsMigrator catches it and logs that message.
 */
namespace Sitecore.MediaFramework.Exceptions
{
  using System;

  public class MediaFrameworkException : Exception
  {
    public MediaFrameworkException(string message)
      : base(message)
    {
    }
  }
}
