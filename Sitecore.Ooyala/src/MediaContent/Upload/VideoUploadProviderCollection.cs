/*
 * Typed provider collection that holds VideoUploadProvider instances and adds no members.
 */
using Sitecore.Ooyala.Common.Providers;

namespace Sitecore.Ooyala.MediaContent.Upload
{
  public class VideoUploadProviderCollection : ProviderCollection<VideoUploadProvider>
  {

  }
}
