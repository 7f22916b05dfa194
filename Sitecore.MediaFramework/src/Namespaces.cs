// Namespaces of the media framework that Sitecore.MediaFramework.Brightcove.Migration and Sitecore.MediaFramework.Ooyala.Migration import and of which they call nothing.
namespace Sitecore.MediaFramework.Media
{
  internal static class NamespaceDoc
  {
  }
}

namespace Sitecore.MediaFramework.Media.Configuration
{
  internal static class NamespaceDoc
  {
  }
}

namespace Sitecore.MediaFramework.Indexing
{
  internal static class NamespaceDoc
  {
  }
}

namespace Sitecore.MediaFramework.Utilities
{
  internal static class NamespaceDoc
  {
  }
}
