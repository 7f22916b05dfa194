/*
 * A media object that also holds an initially empty list of video strings, which callers fill in
 * place.
 */
using System.Collections.Generic;

namespace Sitecore.Ooyala.Provider.Logic.MediaObjects
{
  public class Channel : MediaObject
  {
    private readonly List<string> videoList = new List<string>();
    public List<string> VideoList
    {
      get { return videoList; }
    }



    public Channel() : base()
    { }

  }
}
