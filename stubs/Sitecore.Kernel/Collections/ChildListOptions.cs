// Stand-in for the host's options of child lists: how the children of an item are read; the stand-in checks no access when it lists children.
namespace Sitecore.Collections
{
    [System.Flags]
    public enum ChildListOptions
    {
        None = 0,
        IgnoreSecurity = 1,
        SkipSorting = 2,
        AllowReuse = 4
    }
}
