/*
 * A media object with nothing beyond the shared MediaObject fields.
 */
namespace Sitecore.Ooyala.Provider.Logic.MediaObjects
{
  public class Video : MediaObject
  {
    public Video()
      : base()
    {
    }
  }
}
