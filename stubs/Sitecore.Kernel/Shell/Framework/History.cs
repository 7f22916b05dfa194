// Stand-in for the host's shell history: the template last used to insert an item, kept in memory.
namespace Sitecore.Shell.Framework
{
    public static class History
    {
        public static string Template { get; set; }
    }
}
