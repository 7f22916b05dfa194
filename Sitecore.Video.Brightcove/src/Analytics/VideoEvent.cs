/*
 * Defines a fixed set of video events as static instances, and the protected constructor leaves
 * new ones to subclasses. Each instance's Description becomes the analytics event name.
 */
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Video.Brightcove.Analytics
{
  [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags",
    Justification = "Do not flake on BaseFlagsAttribute.")]
  public class VideoEvent
  {
    #region Properties
    public string Description { get; protected set; }
    #endregion

    #region Constructors
    public static readonly VideoEvent VideoStarted = new VideoEvent("Brightcove Video Started");
    public static readonly VideoEvent VideoFinished = new VideoEvent("Brightcove Video Finished");
    public static readonly VideoEvent VideoPaused = new VideoEvent("Brightcove Video Paused");

    protected VideoEvent(string description)
    {
      Description = description;
    }
    #endregion
  }
}
