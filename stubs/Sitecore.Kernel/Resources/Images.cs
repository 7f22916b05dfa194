// Stand-in for the host's image resources: an icon path under the shell's theme folder.
namespace Sitecore.Resources
{
    public static class Images
    {
        public static string GetThemedImageSource(string path)
        {
            return "/sitecore/shell/themes/standard/" + path;
        }
    }
}
