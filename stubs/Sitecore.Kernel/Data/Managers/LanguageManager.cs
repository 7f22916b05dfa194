// Stand-in for the host's managers namespace, which modules import; members come with their callers.
namespace Sitecore.Data.Managers
{
    public static class LanguageManager
    {
    }
}
