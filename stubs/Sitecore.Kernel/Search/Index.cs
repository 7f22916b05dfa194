// Stand-in for the host's legacy search index: a Lucene index in App_Data/indexes/<name>, filled by its
// crawlers (<locations hint="list:AddCrawler">) when it is rebuilt, and read by the searches as it
// stands then. Its analyzer is Lucene's standard analyzer, without stop words.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Analysis.Util;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.Util;
using Sitecore.Configuration;
using Sitecore.Search.Crawlers;
using Directory = Lucene.Net.Store.Directory;

namespace Sitecore.Search
{
    public class Index
    {
        private readonly object sync = new object();
        private readonly List<ICrawler> crawlers = new List<ICrawler>();
        private Directory directory;
        private Analyzer analyzer;

        public string Name { get; set; }

        public Directory Directory
        {
            get
            {
                lock (sync)
                    return directory ?? (directory = new SimpleFSDirectory(new DirectoryInfo(ConfigReader.MapPath("App_Data/indexes/" + Name))));
            }
        }

        public Analyzer Analyzer
        {
            get
            {
                lock (sync)
                    return analyzer ?? (analyzer = new StandardAnalyzer(LuceneVersion.LUCENE_48, CharArraySet.EMPTY_SET));
            }
        }

        public void AddCrawler(ICrawler crawler)
        {
            crawlers.Add(crawler);
        }

        /// <summary>Empties the index, then each crawler adds the documents of its items.</summary>
        public void Rebuild()
        {
            using (new IndexLocker(Directory.MakeLock("write.lock")))
            using (var writer = new IndexWriter(Directory, new IndexWriterConfig(LuceneVersion.LUCENE_48, Analyzer) { OpenMode = OpenMode.CREATE }))
            {
                foreach (ICrawler crawler in crawlers)
                    crawler.Add(writer);
                writer.Commit();
            }
        }
    }

    /// <summary>
    /// Keeps the writers of this process that hold it for the same index lock one after another. The
    /// lock file itself is Lucene's, taken by each IndexWriter while it is open.
    /// </summary>
    public class IndexLocker : IDisposable
    {
        private static readonly Dictionary<string, object> Locks = new Dictionary<string, object>();
        private readonly object sync;

        public IndexLocker(Lock indexLock)
        {
            lock (Locks)
            {
                if (!Locks.TryGetValue(indexLock.ToString(), out sync))
                    Locks[indexLock.ToString()] = sync = new object();
            }
            Monitor.Enter(sync);
        }

        public void Dispose()
        {
            Monitor.Exit(sync);
        }
    }
}
