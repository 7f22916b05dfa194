// Stand-in for the host's audit texts.
using Sitecore.Data.Items;

namespace Sitecore.Diagnostics
{
    public static class AuditFormatter
    {
        public static string FormatItem(Item item)
        {
            return string.Format("{0}:{1}, language: {2}, version: {3}, id: {4}", item.Database.Name, item.Paths.FullPath, item.Language, item.Version, item.ID);
        }
    }
}
