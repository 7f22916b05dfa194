/*
 * Checks Brightcove video search against an index rebuilt from scratch. The RebuiltIndex fixture
 * builds a temporary web root from the Website config and data plus the test items, runs Host.exe
 * to rebuild the "brightcove" index, and copies the resulting indexes into the tests' web root.
 * The test then counts videos through Host.exe and queries playlists, tags and the raw Lucene
 * documents in process. RunHost and Repository are also used by OoyalaWebTests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Lucene.Net.Index;
using Sitecore;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Search;
using Sitecore.Security.Accounts;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.Search;
using scSearchContrib.Searcher;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The search index "brightcove" rebuilt by Host.exe from the shipped config and items with the test
    /// content (tests/Data/master/SearchContent.xml: account 2002), then searched here by Sitecore.Video.Brightcove's video
    /// search provider.
    /// </summary>
    public class SearchTests : IClassFixture<SearchTests.RebuiltIndex>
    {
        private const string Account = "/sitecore/media library/Modules/Brightcove Media/Account 2002";

        private readonly RebuiltIndex index;

        public SearchTests(RebuiltIndex index)
        {
            this.index = index;
            // The queries below run as an authenticated admin on the shell site.
            Context.SetActiveSite("shell");
            Context.User = User.FromName("sitecore\\admin", true);
        }

        [Fact]
        public void VideoSearchProviderCountsAndFindsTagsOfTheRebuiltIndexInTheItemsLanguage()
        {
            // Host.exe prints the count, and Trim removes the trailing newline.
            Assert.Equal("3", RunHost(index.Root, "provider", "videoSearchManager", "GetVideoCount", Account).Trim());

            Assert.Equal(2, VideoSearchManager.GetPlaylistCount(new AccountItem(Database.GetDatabase("master").GetItem(Account))));
            // Assert.Single fails unless the tag search finds exactly one item.
            SkinnyItem tag = Assert.Single(VideoSearchManager.GetTagItems("{5EA00000-0000-4000-8000-000000000005}", "river"));
            Assert.Equal(Account + "/Library/Tags/R/river", VideoSearchManager.GetItemListFromInformationCollection(new List<SkinnyItem> { tag }).Single().Paths.FullPath);
            // Every document in the index must carry exactly one language value, "en".
            using (DirectoryReader reader = DirectoryReader.Open(SearchManager.GetIndex("brightcove").Directory))
                Assert.All(Enumerable.Range(0, reader.MaxDoc), doc => Assert.Equal(new[] { "en" }, reader.Document(doc).GetValues(BuiltinFields.Language)));
        }

        /// <summary>Runs Host.exe (the build's Website/bin) on a web root; what it prints.</summary>
        internal static string RunHost(string root, params string[] args)
        {
            // Each argument is wrapped in quotes with its inner quotes backslash-escaped, so
            // arguments that contain spaces reach Host.exe intact.
            var start = new ProcessStartInfo("mono", string.Join(" ", new[] { Path.Combine(Repository, "Website", "bin", "Host.exe") }.Concat(args).Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // Host.exe takes the web root from this variable.
            start.EnvironmentVariables["SITECORE_WEBROOT"] = root;
            using (Process process = Process.Start(start))
            {
                // Stderr is drained asynchronously so a full error pipe cannot stall the child
                // while stdout is read to its end.
                process.BeginErrorReadLine();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        internal static string Repository
        {
            get
            {
                // Walks up from the test assembly's folder to the first folder that contains
                // Website/App_Config.
                var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(SearchTests).Assembly.Location));
                while (!Directory.Exists(Path.Combine(dir.FullName, "Website", "App_Config")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        /// <summary>A web root made as the tests' one is, whose index Host.exe rebuilds; the index is then copied to the tests' web root.</summary>
        public class RebuiltIndex : IDisposable
        {
            public RebuiltIndex()
            {
                WebRoot.Use();
                // A unique temporary root keeps parallel or repeated runs apart.
                Root = Path.Combine(Path.GetTempPath(), "backend-search-" + Guid.NewGuid().ToString("N"));
                foreach (string folder in new[] { "App_Config", "App_Data" })
                    WebRoot.CopyFolder(Path.Combine(Repository, "Website", folder), Path.Combine(Root, folder));
                // The test items go into App_Data/items alongside the shipped item data.
                WebRoot.CopyFolder(Path.Combine(Repository, "tests", "Data"), Path.Combine(Root, "App_Data", "items"));
                // Host.exe must report the rebuild, otherwise the fixture fails and so does every
                // test in the class.
                Assert.Contains("rebuilt: brightcove", RunHost(Root, "rebuild", "brightcove"));
                // Copies the rebuilt indexes into the tests' own web root, where SearchManager
                // reads them in process.
                WebRoot.CopyFolder(Path.Combine(Root, "App_Data", "indexes"), ConfigReader.MapPath("App_Data/indexes"));
            }

            public string Root { get; private set; }

            public void Dispose()
            {
                // Removes the whole temporary root recursively.
                Directory.Delete(Root, true);
            }
        }
    }
}
