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
using scSearchContrib.Searcher.Parameters;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The search index "brightcove" rebuilt by Host.exe from the shipped config and items with the test
    /// content (tests/Data/master/SearchContent.xml: account 2002), then searched here: 013's video search
    /// provider (J29) and scSearchContrib's query rules.
    /// </summary>
    public class SearchTests : IClassFixture<SearchTests.RebuiltIndex>
    {
        private const string Account = "/sitecore/media library/Modules/Brightcove Media/Account 2002";
        private const string AccountId = "{5EA00000-0000-4000-8000-000000000001}";
        private const string Video = "{5A2C6142-4BCE-4546-9392-64E25F0CE5CE}";
        private const string Night = "{5EA00000-0000-4000-8000-000000000032}";

        private readonly RebuiltIndex index;

        public SearchTests(RebuiltIndex index)
        {
            this.index = index;
            Context.SetActiveSite("shell");
            Context.User = User.FromName("sitecore\\admin", true);
        }

        [Fact]
        public void VideoSearchProviderCountsAndFindsTagsOfTheRebuiltIndexInTheItemsLanguage()
        {
            Assert.Equal("3", RunHost(index.Root, "provider", "videoSearchManager", "GetVideoCount", Account).Trim());

            Assert.Equal(2, VideoSearchManager.GetPlaylistCount(new AccountItem(Database.GetDatabase("master").GetItem(Account))));
            SkinnyItem tag = Assert.Single(VideoSearchManager.GetTagItems("{5EA00000-0000-4000-8000-000000000005}", "river"));
            Assert.Equal(Account + "/Library/Tags/R/river", VideoSearchManager.GetItemListFromInformationCollection(new List<SkinnyItem> { tag }).Single().Paths.FullPath);
            using (DirectoryReader reader = DirectoryReader.Open(SearchManager.GetIndex("brightcove").Directory))
                Assert.All(Enumerable.Range(0, reader.MaxDoc), doc => Assert.Equal(new[] { "en" }, reader.Document(doc).GetValues(BuiltinFields.Language)));
        }

        public static TheoryData<SearchParam, string> Queries()
        {
            return new TheoryData<SearchParam, string>
            {
                { new SearchParam { TemplateIds = Video, LocationIds = AccountId }, "4001 4002 4003" },
                { new SearchParam { TemplateIds = "{0AA95C4E-4C9C-4808-BA22-8D0221F2EE1E}|{B43E8881-DAD6-42A7-B091-7165184DB1D1}", LocationIds = AccountId, Language = "en", Database = "master" }, "5001 5002 boats night river" },
                { new SearchParam { TemplateIds = Video, Database = "web" }, string.Empty },
                { new SearchParam { FullTextQuery = "River", LocationIds = AccountId }, "4001 4003 river" },
                { new SearchParam { RelatedIds = Night, LocationIds = AccountId }, "4002 4003 5002" },
                { new FieldSearchParam { FieldName = "Economics", FieldValue = "FREE", LocationIds = AccountId }, "4001 4003" },
                { Refined(QueryOccurance.Must, "Short Description", "the river", "economics", "free"), "4003" },
                { Refined(QueryOccurance.Should, "economics", "AD_SUPPORTED", "short description", "ferries"), "4001 4002" },
                { Refined(QueryOccurance.MustNot, "economics", "free"), "4002" },
                { new DateRangeSearchParam { TemplateIds = Video, Ranges = new List<DateRangeSearchParam.DateRange> { new DateRangeSearchParam.DateRange("Creation Date", new DateTime(2024, 2, 1), new DateTime(2024, 3, 31)) } }, "4002 4003" },
            };
        }

        [Theory]
        [MemberData(nameof(Queries))]
        public void EachKindOfParameterFindsWhatTheIndexHolds(SearchParam param, string names)
        {
            using (var runner = new QueryRunner("brightcove"))
                Assert.Equal(names, string.Join(" ", runner.GetItems(param).Select(i => i.Name).OrderBy(n => n, StringComparer.Ordinal)));
        }

        [Theory]
        [InlineData(true, 0, 0, "4003 4002 4001")]
        [InlineData(false, 1, 3, "4002 4003")]
        [InlineData(true, 2, 5, "4001")]
        public void ResultsAreSortedByAFieldAndPagedAndNullParametersSkipped(bool reverse, int start, int end, string names)
        {
            var videos = new SearchParam { TemplateIds = Video, LocationIds = AccountId };
            using (var runner = new QueryRunner("brightcove"))
                Assert.Equal(names, string.Join(" ", runner.GetItems(new[] { null, videos, null }, int.MaxValue, false, "Creation Date", reverse, start, end).Select(i => i.Name)));
        }

        private static MultiFieldSearchParam Refined(QueryOccurance condition, params string[] pairs)
        {
            var refinements = Enumerable.Range(0, pairs.Length / 2).Select(i => new MultiFieldSearchParam.Refinement(pairs[2 * i], pairs[2 * i + 1])).ToList();
            return new MultiFieldSearchParam { TemplateIds = Video, LocationIds = AccountId, Refinements = refinements, Condition = condition };
        }

        /// <summary>Runs Host.exe (the build's Website/bin) on a web root; what it prints.</summary>
        internal static string RunHost(string root, params string[] args)
        {
            var start = new ProcessStartInfo("mono", string.Join(" ", new[] { Path.Combine(Repository, "Website", "bin", "Host.exe") }.Concat(args).Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.EnvironmentVariables["SITECORE_WEBROOT"] = root;
            using (Process process = Process.Start(start))
            {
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
                Root = Path.Combine(Path.GetTempPath(), "backend-search-" + Guid.NewGuid().ToString("N"));
                foreach (string folder in new[] { "App_Config", "App_Data" })
                    WebRoot.CopyFolder(Path.Combine(Repository, "Website", folder), Path.Combine(Root, folder));
                WebRoot.CopyFolder(Path.Combine(Repository, "tests", "Data"), Path.Combine(Root, "App_Data", "items"));
                Assert.Contains("rebuilt: brightcove", RunHost(Root, "rebuild", "brightcove"));
                WebRoot.CopyFolder(Path.Combine(Root, "App_Data", "indexes"), ConfigReader.MapPath("App_Data/indexes"));
            }

            public string Root { get; private set; }

            public void Dispose()
            {
                Directory.Delete(Root, true);
            }
        }
    }
}
