/*
 * A plain list of media objects with no added behaviour.
 */
using System.Collections.Generic;

namespace Sitecore.Ooyala.Provider.Logic.MediaObjects
{
  public class MediaList : List<MediaObject>
  {
    public MediaList() : base()
    { }
  }
}
