/*
 * Sort direction, ascending or descending, for ordered Brightcove queries.
 */
namespace Sitecore.Video.Brightcove.Communication
{
    public enum SortOrderOptions
    {
        ASC,
        DESC,
    }
}
