// Stand-in for the host's legacy search: the names of the fields that the crawlers give every item's
// document, beside one field for each of the item's fields (its name in lower case).
namespace Sitecore.Search
{
    public static class BuiltinFields
    {
        public const string ID = "_id";
        public const string Name = "_name";
        public const string Database = "_database";
        public const string Language = "_language";
        public const string Template = "_template";
        public const string Path = "_path";
        public const string Links = "_links";
        public const string Content = "_content";
    }
}
