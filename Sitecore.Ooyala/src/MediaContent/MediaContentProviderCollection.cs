/*
 * Typed provider collection that holds MediaContentProvider instances and adds no members.
 */
using Sitecore.Ooyala.Common.Providers;

namespace Sitecore.Ooyala.MediaContent
{
  public class MediaContentProviderCollection : ProviderCollection<MediaContentProvider>
  {

  }
}
