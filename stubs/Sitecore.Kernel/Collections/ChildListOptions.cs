// Stand-in for the host's options of child lists: how the children of an item are read.
namespace Sitecore.Collections
{
    [System.Flags]
    public enum ChildListOptions
    {
        None = 0,
        SkipSorting = 1,
        AllowReuse = 2
    }
}
