/*
 * Creates folder chains under Home in the website context database and compares the URL that
 * LinkManager gives for the last item. Five folders using the bucket folder template give a
 * stamped URL whose first segment is the lowercased section. For example, 2024/05/17/09/30
 * produces the stamp 202405170930. Other chains keep the plain path with the original case.
 */
using System;
using Sitecore;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Links;
using Xunit;

namespace Backend.Tests
{
    public class NewsLinkProviderTests
    {
        private static readonly ID BucketFolder = new ID("{7053BB67-EC3C-4AFA-9F52-959259A49270}");

        public NewsLinkProviderTests()
        {
            WebRoot.Use();
            Context.SetActiveSite("website");
        }

        [Fact]
        public void NewsItemUnderDatedBucketFoldersGetsSectionTagAndStampUrl()
        {
            // A random suffix keeps sections from different runs apart.
            string section = "News" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Item item = AddNews(section, new[] { "2024", "05", "17", "09", "30" }, BucketFolder, "My Story");

            Assert.Equal("/" + section.ToLower() + "/2024/world%20news/my%20story-202405170930", LinkManager.GetItemUrl(item));
        }

        [Theory]
        [InlineData("2024", "05", "17", "9", "30", true)]
        [InlineData("2024", "05", "17", "09", "30", false)]
        public void ItemOutsideDatedBucketFoldersKeepsStandardUrl(string year, string month, string day, string hour, string minute, bool bucketFolders)
        {
            string section = "News" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Item item = AddNews(section, new[] { year, month, day, hour, minute }, bucketFolders ? BucketFolder : TemplateIDs.Folder, "My Story");

            Assert.Equal(string.Format("/{0}/{1}/{2}/{3}/{4}/{5}/My%20Story", section, year, month, day, hour, minute), LinkManager.GetItemUrl(item));
        }

        private static Item AddNews(string section, string[] folders, ID folderTemplate, string name)
        {
            Item parent = Context.Database.GetItem("/sitecore/content/Home").Add(section, new TemplateID(TemplateIDs.Folder));
            foreach (string folder in folders)
                parent = parent.Add(folder, new TemplateID(folderTemplate));
            return parent.Add(name, new TemplateID(TemplateIDs.Folder));
        }
    }
}
