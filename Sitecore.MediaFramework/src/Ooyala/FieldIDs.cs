namespace Sitecore.MediaFramework.Ooyala
{
  using Sitecore.Data;

  public static class FieldIDs
  {
    /// <summary>
    /// The fields that videos and channels share (template Media Element).
    /// </summary>
    public static class MediaElement
    {
      /// <summary>
      /// The player item that plays the media.
      /// </summary>
      public static readonly ID Player = new ID("{3FE10003-0000-4000-8000-000000000012}");
    }
  }
}
