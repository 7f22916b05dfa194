/*
 * Whether playlist filter tags must all match (AND) or any match (OR).
 */
namespace Sitecore.Video.Brightcove.Communication
{
    public enum TagInclusionRuleOptions
    {
        AND,
        OR,
    }
}
