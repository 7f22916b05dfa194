// Stand-in for the host's well-known IDs. The values are the stand-in's own; its base items
// (Website/App_Data/items) carry the same IDs.
using Sitecore.Data;

namespace Sitecore
{
    public static class ItemIDs
    {
        public static readonly ID RootID = new ID("{5C1A0001-0000-4000-8000-000000000001}");
        public static readonly ID MediaLibraryRoot = new ID("{5C1A0001-0000-4000-8000-000000000003}");
    }

    public static class TemplateIDs
    {
        public static readonly ID Template = new ID("{5C1A0002-0000-4000-8000-000000000001}");
        public static readonly ID TemplateSection = new ID("{5C1A0002-0000-4000-8000-000000000002}");
        public static readonly ID TemplateField = new ID("{5C1A0002-0000-4000-8000-000000000003}");
        public static readonly ID StandardTemplate = new ID("{5C1A0002-0000-4000-8000-000000000004}");
        public static readonly ID Folder = new ID("{5C1A0002-0000-4000-8000-000000000005}");
    }

    public static class FieldIDs
    {
        public static readonly ID Revision = new ID("{5C1A0003-0000-4000-8000-000000000201}");
        public static readonly ID BaseTemplate = new ID("{5C1A0003-0000-4000-8000-000000000001}");
        public static readonly ID StandardValues = new ID("{5C1A0003-0000-4000-8000-000000000002}");
        public static readonly ID DisplayName = new ID("{5C1A0003-0000-4000-8000-000000000104}");
    }
}
