/*
 * Builds item URLs for items whose five nearest ancestors are container folders with names of 2,
 * 2, 2, 2 and 4 characters. Other items get the base provider's URL. NewsLinkProvider passes its
 * base URL method to the nested DatedLinkProvider. That provider yields at most one candidate,
 * made of the fifth ancestor's base URL, an optional encoded tag name and the item name with the
 * folder names appended.
 */
using System.Linq;

namespace Sitecore.ItemBucket.Kernel.Common.Providers
{
    public class NewsLinkProvider : Sitecore.Links.LinkProvider
    {
        public override string GetItemUrl(Sitecore.Data.Items.Item item, Sitecore.Links.UrlOptions options)
        {
            NewsLinkProvider.DatedLinkProvider datedLinkProvider;
            datedLinkProvider = new NewsLinkProvider.DatedLinkProvider(new TagRepository(Context.ContentDatabase));
            // Wraps the base implementation so the nested class can build the section segment with
            // the default URL scheme.
            System.Func<Sitecore.Data.Items.Item, Sitecore.Links.UrlOptions, string> defaultUrlGenerator = new System.Func<Sitecore.Data.Items.Item, Sitecore.Links.UrlOptions, string>(base.GetItemUrl);
            // The lambda defers the base call, so the default URL is not built before the dated
            // candidate is considered.
            return CollectionExtensions.FirstOrLazy<string>(datedLinkProvider.GetItemUrl(item, options, defaultUrlGenerator), () => defaultUrlGenerator(item, options));
        }

        private class DatedLinkProvider
        {
            private readonly TagRepository tagRepository;

            public DatedLinkProvider(TagRepository tagRepository)
            {
                this.tagRepository = tagRepository;
            }

            public System.Collections.Generic.IEnumerable<string> GetItemUrl(Sitecore.Data.Items.Item item, Sitecore.Links.UrlOptions options, System.Func<Sitecore.Data.Items.Item, Sitecore.Links.UrlOptions, string> defaultUrlGenerator)
            {
                Sitecore.Data.Items.Item[] allAncestors = item.Axes.GetAncestors();
                // Sorts by level from deepest to shallowest, so these are the five nearest
                // ancestors. With fewer than five, neither SequenceEqual check matches and nothing
                // is yielded.
                System.Collections.Generic.IEnumerable<Sitecore.Data.Items.Item> itemsChain = Enumerable.Take(Enumerable.OrderByDescending(allAncestors, a => a.Axes.Level), 5);
                var chainInfo = Enumerable.ToList(Enumerable.Select(itemsChain, ancestor => new { ancestor.Name, ancestor.TemplateID, Item = ancestor }));
                var isBucketFolderChain = Enumerable.SequenceEqual(Enumerable.Select(chainInfo, f => f.TemplateID), new Sitecore.Data.ID[]{
                Sitecore.ItemBucket.Kernel.Util.Config.ContainerTemplateId,
                Sitecore.ItemBucket.Kernel.Util.Config.ContainerTemplateId,
                Sitecore.ItemBucket.Kernel.Util.Config.ContainerTemplateId,
                Sitecore.ItemBucket.Kernel.Util.Config.ContainerTemplateId,
                Sitecore.ItemBucket.Kernel.Util.Config.ContainerTemplateId});
                // Lengths are compared from the parent upward: the four nearest folders need
                // two-character names and the fifth needs four.
                bool validFolderLenght = Enumerable.SequenceEqual(Enumerable.Take(Enumerable.Select(chainInfo, f => f.Name.Length), 5), new int[]{
                2,
                2,
                2,
                2,
                4});
                if (validFolderLenght && isBucketFolderChain)
                {
                    // Last in the list is the shallowest of the five, the four-character folder.
                    Sitecore.Data.Items.Item section = Enumerable.Last(chainInfo).Item;
                    var sectionChain = Enumerable.Concat(
                        Enumerable.Concat(NewsLinkProvider.DatedLinkProvider.AddSectionPart(options, section, defaultUrlGenerator), this.AddPrimaryTagPart(item)),
                        NewsLinkProvider.DatedLinkProvider.AddDatePart(item, Enumerable.Reverse(Enumerable.Take(Enumerable.Select(chainInfo, m => m.Name), 5))));
                    // Lowercasing applies to the whole result, including the section URL from the
                    // base generator.
                    string relativePath = string.Join("/", sectionChain).ToLower();
                    yield return relativePath;
                }
            }

            private static System.Collections.Generic.IEnumerable<string> AddSectionPart(Sitecore.Links.UrlOptions options, Sitecore.Data.Items.Item section, System.Func<Sitecore.Data.Items.Item, Sitecore.Links.UrlOptions, string> defaultUrlGenerator)
            {
                yield return defaultUrlGenerator(section, options);
            }

            private static System.Collections.Generic.IEnumerable<string> AddDatePart(Sitecore.Data.Items.Item item, System.Collections.Generic.IEnumerable<string> folderNames)
            {
                string datePart = string.Join(string.Empty, folderNames);
                // Folder names arrive shallowest first. With parents "30", "10", "12", "05",
                // "2014" and item "Story", this yields "Story-201405121030", which is lowercased
                // later.
                string datedName = string.Format("{0}-{1}", MainUtil.EncodeName(item.Name), datePart);
                yield return datedName;
            }

            private System.Collections.Generic.IEnumerable<string> AddPrimaryTagPart(Sitecore.Data.Items.Item item)
            {
                Tag primaryTag = NewsLinkProvider.DatedLinkProvider.GetPrimaryTag(item, this.tagRepository);
                // When no tag item is found, this segment is skipped and the URL has only the
                // section and name parts.
                if (primaryTag != null && primaryTag.tag != null)
                {
                    yield return MainUtil.EncodeName(primaryTag.tag.Name);
                }
            }

            private static Tag GetPrimaryTag(Sitecore.Data.Items.Item itm, TagRepository tagRepository)
            {
                // Ignores both arguments and looks up one fixed item by ID in the context
                // database. GetItem returns null when that item is absent, which the caller
                // checks.
                return new Tag{tag = Context.Database.GetItem("{DE688295-CE19-4C20-A2A6-8A3F46326E2F}")};
            }
        }
    }
}
