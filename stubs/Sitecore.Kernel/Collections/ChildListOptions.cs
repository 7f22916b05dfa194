// Stand-in for the host's child list options; the stand-in checks no access when it lists children.
namespace Sitecore.Collections
{
    [System.Flags]
    public enum ChildListOptions
    {
        None = 0,
        IgnoreSecurity = 1
    }
}
