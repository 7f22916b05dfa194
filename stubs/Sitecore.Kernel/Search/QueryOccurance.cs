// Stand-in for the host's legacy search: how a part of a query counts (the misspelt name is the host's).
namespace Sitecore.Search
{
    public enum QueryOccurance
    {
        Must,
        Should,
        MustNot
    }
}
