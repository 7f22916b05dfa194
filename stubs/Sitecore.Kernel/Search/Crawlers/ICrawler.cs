// Stand-in for the host's index crawlers: a crawler adds the documents of its items to an index that is
// being rebuilt.
using Lucene.Net.Index;

namespace Sitecore.Search.Crawlers
{
    public interface ICrawler
    {
        void Add(IndexWriter writer);
    }
}
