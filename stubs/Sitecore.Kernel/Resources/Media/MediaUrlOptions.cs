// Stand-in for the host's media resources namespace, which modules import but do not call.
namespace Sitecore.Resources.Media
{
    public class MediaUrlOptions
    {
    }
}
