/*
 * Carries one video event with its key, text and data, and converts them into a PageEventData
 * whose name is the event's description.
 */
using Sitecore.Analytics.Data;

namespace Sitecore.Video.Brightcove.Analytics
{
  public class VideoPageEventData
  {
    #region Properties
    public VideoEvent VideoEvent { get; set; }
    public string Key { get; set; }
    public string Text { get; set; }
    public string Data { get; set; }
    public int Integer { get; set; }
    /// <summary>
    /// Throws if VideoEvent is unset, so it must be assigned before conversion.
    /// </summary>
    public string VideoEventDescription { get { return VideoEvent.Description; } }
    #endregion

    #region Methods
    public virtual PageEventData ToPageEventData()
    {
      return new PageEventData(VideoEventDescription)
      {
        Name = VideoEventDescription,
        DataKey = Key,
        Text = Text,
        Data = Data
      };
    }
    #endregion
  }
}
