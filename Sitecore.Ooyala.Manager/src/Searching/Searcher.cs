/*
 * Finds media items under a given item by filtering its descendants on two template IDs, media
 * type, status, name and description text, creation and update date ranges, and optionally custom
 * metadata rules. The unpaged search applies the field filters in one lazy LINQ pass, then checks
 * each remaining item's parsed "Custom Metadata" against a MetadataExpression. The paged search
 * reads the page size from a settings item in the master database. It then either pages the
 * field-filtered list directly or, when the expression holds rules, hands off to
 * SearchWithMetadata, which counts every metadata hit to work out the page total. The short
 * overloads pass null for the filters they don't use and default the status to the live status
 * name. The field predicate is written out separately in each search path, so a change to the
 * matching rules has to be repeated in every copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Sitecore.Data.Items;
using Sitecore.Data;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.Manager;
using Sitecore.Ooyala.Manager.Constants;
using Sitecore.Ooyala.Manager.Enums;
using Sitecore.Ooyala.Provider.Logic;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;

namespace Sitecore.Ooyala.Manager.Searching
{
    /// <summary>
    /// Holds no state: every member is static and works only on its arguments, apart from the
    /// settings item read from the master database.
    /// </summary>
    public class Searcher
    {
        /// <summary>
        /// Returns every match with no paging. The filter is lazy, so descendants are read only
        /// when the foreach below enumerates mediaItems. Empty name and description texts are
        /// tested with IsNullOrEmpty, which lets the short overloads pass null for them.
        /// </summary>
        public static List<Item> SearchMedia(Item currentItem, OoyalaConstants.MediaType type, string status, string nameText, string descriptionText, DateTime? createdFrom, DateTime? createdTo, DateTime? updatedFrom, DateTime? updatedTo, MetadataExpression metadataExp)
        {
            // Template IDs restrict the search to the two media item templates; the type filter
            // then matches the template name, so type Video keeps templates whose name contains
            // "video".
            IEnumerable<Item> mediaItems = currentItem.Axes.GetDescendants().Where(i => i.TemplateID.ToString() == "{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}" ||
            i.TemplateID.ToString() == "{C65C1931-8EA9-413A-A613-5FF7F4E669EB}").Where(ii =>
            {
                // MediaType.All skips the template-name test. For other types the enum name is
                // lowercased and must appear in the lowercased template name. An item whose Status
                // field is empty also passes the status test that follows, since every string
                // contains the empty string.
                if (type == OoyalaConstants.MediaType.All || ii.Template.Name.ToLower().Contains(type.ToString().ToLower()))
                {
                    // Status is matched as a substring of the given string, so a comma-joined list
                    // of several statuses selects any of them.
                    if (status.Contains(ii["Status"]) &&
                        (string.IsNullOrEmpty(nameText) || ii["Name"].ToLower().Contains(nameText.ToLower())) &&
                        (string.IsNullOrEmpty(descriptionText) || ii["Description"].ToLower().Contains(descriptionText.ToLower())))
                    {
                        // date is shared by all four checks. Each check reparses its field under
                        // the current culture, and a failed parse returns true before date is
                        // compared.
                        DateTime date;

                        // An empty or malformed date field passes the range check, as in the
                        // TryParse checks in the paged search.
                        if (!createdFrom.HasValue || !DateTime.TryParse(ii["CreatedAt"], out date) || date >= createdFrom.Value)
                        {
                            if (!createdTo.HasValue || !DateTime.TryParse(ii["CreatedAt"], out date) || date <= createdTo.Value)
                            {
                                // The updated bounds read UpdatedAt. Both ends are inclusive, so
                                // equal from and to values keep items updated at exactly that
                                // instant.
                                if (!updatedFrom.HasValue || !DateTime.TryParse(ii["UpdatedAt"], out date) || date >= updatedFrom.Value)
                                {
                                    if (!updatedTo.HasValue || !DateTime.TryParse(ii["UpdatedAt"], out date) || date <= updatedTo.Value)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }

                return false;
            });

            // Results keep the order of the filtered descendants, which is tree order.
            List<Item> items = new List<Item>();

            foreach (var mediaItem in mediaItems)
            {
                // Every short overload except the metadata one passes null here, so metadata
                // matching is skipped for them.
                if (metadataExp != null)
                {
                    // Reset for each item so a hit from the previous item cannot carry over. It
                    // stays default when the expression has no rules.
                    KeyValuePair<string, string> item = new KeyValuePair<string, string>();

                    // An expression with no keys, texts or values adds no condition, so every item
                    // passes.
                    if (metadataExp.Keys.Count > 0 || metadataExp.Texts.Count > 0 || metadataExp.Vals.Count > 0)
                    {
                        // Keys matches on an entry's key alone. Texts matches when the rule text
                        // for that key is a case-insensitive substring of the value. Vals matches
                        // when the rule entry for that key contains the value.
                        var customMetadataDict = ContentManagerHelper.ConvertMetadataStringValueToDictionary(StringToDictionaryConvertorType.Metadata, mediaItem["Custom Metadata"]);

                        // An item matches when any one metadata entry meets any rule; a default
                        // pair with a null Key means nothing matched.
                        item = customMetadataDict.Where(i => metadataExp.Keys.Contains(i.Key) ||
                        (metadataExp.Texts.ContainsKey(i.Key) && i.Value.ToLower().Contains(metadataExp.Texts[i.Key].ToLower())) ||
                        (metadataExp.Vals.ContainsKey(i.Key) && metadataExp.Vals[i.Key].Contains(i.Value))).FirstOrDefault();

                    }

                    if ((metadataExp.Keys.Count == 0 && metadataExp.Texts.Count == 0 && metadataExp.Vals.Count == 0) || item.Key != null)
                    {
                        items.Add(mediaItem);
                    }

                }
                else
                {
                    items.Add(mediaItem);
                }
            }


            // Never null; when nothing matches, the result is an empty list.
            return items;
        }

        /// <summary>
        /// Paged search: pageNumber is zero-based, and allPages is at least 1, even when nothing
        /// matches.
        /// </summary>
        public static List<Item> SearchMedia(Item currentItem, OoyalaConstants.MediaType type, string status, string nameText, string descriptionText, DateTime? createdFrom, DateTime? createdTo, DateTime? updatedFrom, DateTime? updatedTo, MetadataExpression metadataExp, int pageNumber, out int allPages)
        {
            // The page size comes from the master database whatever database currentItem belongs
            // to. When the settings item is absent, the default of 10 below applies.
            var db = Database.GetDatabase("master");

            var moduleSettingsItem = db.GetItem("/sitecore/system/Modules/Ooyala/Settings");


            int itemsNumberOnPage = 10;

            if (moduleSettingsItem != null)
            {
                var itemsNumberStr = moduleSettingsItem["ItemsNumberPerPage"];

                // A missing or non-numeric setting falls back to 10; zero or a negative value
                // would be kept and break the page arithmetic.
                if (!int.TryParse(itemsNumberStr, out itemsNumberOnPage))
                {
                    itemsNumberOnPage = 10;
                }
            }

            // Pages are zero-based: page 0 skips nothing, and page 2 at 10 per page skips 20
            // matches.
            var skipItemsCount = itemsNumberOnPage * pageNumber;

            // Non-short-circuit & is used, but all three counts are read only after the null
            // check, so a null expression never reaches them.
            if (metadataExp == null || (metadataExp.Keys.Count == 0 & metadataExp.Texts.Count == 0 & metadataExp.Vals.Count == 0))
            {

                // Skip runs the projection for each skipped row, so the total is recounted for
                // those rows as well. Take ends the enumeration once the page is full.
                var items = currentItem.Axes.GetDescendants().Where(i => i.TemplateID.ToString() == "{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}" ||
                i.TemplateID.ToString() == "{C65C1931-8EA9-413A-A613-5FF7F4E669EB}").Where(ii =>
                {
                    if (type == OoyalaConstants.MediaType.All || ii.Template.Name.ToLower().Contains(type.ToString().ToLower()))
                    {
                        if (status.Contains(ii["Status"]) &&
                            (nameText == string.Empty | ii["Name"].ToLower().Contains(nameText.ToLower())) &&
                            (descriptionText == string.Empty | ii["Description"].ToLower().Contains(descriptionText.ToLower())))
                        {
                            DateTime date;

                            // An unparseable date passes the range check instead of excluding the
                            // item.
                            if (!createdFrom.HasValue || !DateTime.TryParse(ii["CreatedAt"], out date) || date >= createdFrom.Value)
                            {
                                if (!createdTo.HasValue || !DateTime.TryParse(ii["CreatedAt"], out date) || date <= createdTo.Value)
                                {
                                    if (!updatedFrom.HasValue || !DateTime.TryParse(ii["UpdatedAt"], out date) || date >= updatedFrom.Value)
                                    {
                                        if (!updatedTo.HasValue || !DateTime.TryParse(ii["UpdatedAt"], out date) || date <= updatedTo.Value)
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    return false;
                }).Select(g => new
                {
                    Item = g,
                    Count = currentItem.Axes.GetDescendants().Where(i => i.TemplateID.ToString() == "{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}" ||
                    i.TemplateID.ToString() == "{C65C1931-8EA9-413A-A613-5FF7F4E669EB}").Where(ii =>
                    {
                        // This is the same predicate as the outer filter, so Count is the number
                        // of matches across all pages, not just this one. If the two copies
                        // differ, allPages no longer fits the rows returned.
                        if (type == OoyalaConstants.MediaType.All || ii.Template.Name.ToLower().Contains(type.ToString().ToLower()))
                        {
                            if (status.Contains(ii["Status"]) &&
                                (nameText == string.Empty | ii["Name"].ToLower().Contains(nameText.ToLower())) &&
                                (descriptionText == string.Empty | ii["Description"].ToLower().Contains(descriptionText.ToLower())))
                            {
                                DateTime date;

                                if (!createdFrom.HasValue || !DateTime.TryParse(ii["CreatedAt"], out date) || date >= createdFrom.Value)
                                {
                                    if (!createdTo.HasValue || !DateTime.TryParse(ii["CreatedAt"], out date) || date <= createdTo.Value)
                                    {
                                        if (!updatedFrom.HasValue || !DateTime.TryParse(ii["UpdatedAt"], out date) || date >= updatedFrom.Value)
                                        {
                                            if (!updatedTo.HasValue || !DateTime.TryParse(ii["UpdatedAt"], out date) || date <= updatedTo.Value)
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        return false;
                    }).Count()
                }).Skip(skipItemsCount).Take(itemsNumberOnPage).ToList();

                // Each projected row carries the same total, so it is read from the first row; a
                // page past the end yields 0 and allPages becomes 1.
                var allItems = items.Count() == 0 ? 0 : items[0].Count;

                // Ceiling division, e.g. 25 matches at 10 per page gives 3 pages.
                allPages = allItems == 0 ? 1 : allItems % itemsNumberOnPage == 0 ? allItems / itemsNumberOnPage : (allItems / itemsNumberOnPage) + 1;

                // Drops the projection and returns only the items of the requested page, in tree
                // order.
                return items.Select(g => g.Item).ToList();
            }
            else
            {
                // Placeholder value; SearchWithMetadata's out parameter overwrites it.
                int pages = 1;

                // Reached only when the expression has at least one key, text or value rule. The
                // page size is passed through, so both paths page the same way.
                var items = SearchWithMetadata(currentItem, type, status, nameText, descriptionText, createdFrom, createdTo, updatedFrom, updatedTo, metadataExp, pageNumber, out pages, itemsNumberOnPage);

                allPages = pages;

                return items;
            }

        }

        /// <summary>
        /// Filters by media type only and keeps live-status items with any name, description, dates
        /// or metadata.
        /// </summary>
        public static List<Item> SearchMedia(Item currentItem, OoyalaConstants.MediaType type)
        {
            return SearchMedia(currentItem, type, GetFullStatus(), null, null, null, null, null, null, null);
        }

        /// <summary>
        /// Covers every media type and applies only the caller's status string.
        /// </summary>
        public static List<Item> SearchMedia(Item currentItem, string status)
        {
            return SearchMedia(currentItem, OoyalaConstants.MediaType.All, status, null, null, null, null, null, null, null);
        }

        /// <summary>
        /// Searches live items of every type by date range. Any bound may be null to leave that
        /// side open.
        /// </summary>
        public static List<Item> SearchMedia(Item currentItem, DateTime? createdFrom, DateTime? createdTo, DateTime? updatedFrom, DateTime? updatedTo)
        {
            return SearchMedia(currentItem, OoyalaConstants.MediaType.All, GetFullStatus(), null, null, createdFrom, createdTo, updatedFrom, updatedTo, null);
        }

        /// <summary>
        /// Searches live items by metadata only. A null or empty expression returns every live
        /// item.
        /// </summary>
        public static List<Item> SearchMedia(Item currentItem, MetadataExpression metadataExp)
        {
            return SearchMedia(currentItem, OoyalaConstants.MediaType.All, GetFullStatus(), null, null, null, null, null, null, metadataExp);
        }

        /// <summary>
        /// Case-insensitive substring search on Name and Description over live items. A null or
        /// empty text turns that test off.
        /// </summary>
        public static List<Item> SearchMedia(Item currentItem, string nameText, string descriptionText)
        {
            return SearchMedia(currentItem, OoyalaConstants.MediaType.All, GetFullStatus(), nameText, descriptionText, null, null, null, null, null);
        }


        /// <summary>
        /// Default status for the short overloads is the enum member name of live. Because status
        /// is matched with Contains, an item passes when its Status is that name, a substring of
        /// it, or empty.
        /// </summary>
        private static string GetFullStatus()
        {
            return MediaObject.StatusType.live.ToString();
        }

        /// <summary>
        /// Filters like the paged search, then walks every match to count all metadata hits while
        /// collecting only those on the requested page.
        /// </summary>
        private static List<Item> SearchWithMetadata(Item currentItem, OoyalaConstants.MediaType type, string status, string nameText, string descriptionText, DateTime? createdFrom, DateTime? createdTo, DateTime? updatedFrom, DateTime? updatedTo, MetadataExpression metadataExp, int pageNumber, out int allPages, int maxItemsPerPages)
        {
            // Materialized with ToList so the loop below can index by position and knows the total
            // before it starts.
            var items = currentItem.Axes.GetDescendants().Where(i => i.TemplateID.ToString() == "{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}" ||
             i.TemplateID.ToString() == "{C65C1931-8EA9-413A-A613-5FF7F4E669EB}").Where(ii =>
             {
                 if (type == OoyalaConstants.MediaType.All || ii.Template.Name.ToLower().Contains(type.ToString().ToLower()))
                 {
                     if (status.Contains(ii["Status"]) &&
                         (nameText == string.Empty | ii["Name"].ToLower().Contains(nameText.ToLower())) &&
                         (descriptionText == string.Empty | ii["Description"].ToLower().Contains(descriptionText.ToLower())))
                     {
                         DateTime date;

                         if (!createdFrom.HasValue || !DateTime.TryParse(ii["CreatedAt"], out date) || date >= createdFrom.Value)
                         {
                             if (!createdTo.HasValue || !DateTime.TryParse(ii["CreatedAt"], out date) || date <= createdTo.Value)
                             {
                                 if (!updatedFrom.HasValue || !DateTime.TryParse(ii["UpdatedAt"], out date) || date >= updatedFrom.Value)
                                 {
                                     if (!updatedTo.HasValue || !DateTime.TryParse(ii["UpdatedAt"], out date) || date <= updatedTo.Value)
                                     {
                                         return true;
                                     }
                                 }
                             }
                         }
                     }
                 }

                 return false;
             }).ToList();

            var count = items.Count;
            var index = 0;
            // currentCount counts items added to this page and caps them at maxItemsPerPages.
            // countItems counts every metadata hit, including hits before and after the page.
            var currentCount = 0;

            List<Item> itemsWithMetadata = new List<Item>();

            var countItems = 0;

            // The loop always runs to the end instead of stopping once the page is full, because
            // allPages needs the total number of hits.
            while (index < count)
            {
                KeyValuePair<string, string> item = new KeyValuePair<string, string>();

                // metadataExp is not null here, because the paged search calls this method only
                // when the expression has rules.
                var customMetadataDict = ContentManagerHelper.ConvertMetadataStringValueToDictionary(StringToDictionaryConvertorType.Metadata, items[index]["Custom Metadata"]);

                item = customMetadataDict.Where(k => metadataExp.Keys.Contains(k.Key) ||
                        (metadataExp.Texts.ContainsKey(k.Key) && k.Value.ToLower().Contains(metadataExp.Texts[k.Key].ToLower())) ||
                        (metadataExp.Vals.ContainsKey(k.Key) && metadataExp.Vals[k.Key].Contains(k.Value))).FirstOrDefault();

                // A default pair with a null Key means no entry met a rule, so the item is neither
                // added to the page nor counted.
                if (item.Key != null)
                {
                    // Keeps hits whose position is in [size*page, size*page + size), e.g. page 2
                    // at size 10 keeps hits 20 to 29.
                    if (countItems >= maxItemsPerPages * pageNumber && currentCount < maxItemsPerPages)
                    {
                        itemsWithMetadata.Add(items[index]);

                        currentCount = currentCount + 1;
                    }

                    // Incremented after the window test, so during the test countItems is the
                    // zero-based position of this hit. For example, the first hit is tested at 0.
                    countItems = countItems + 1;

                }

                index = index + 1;
            }

            // Same ceiling division as the non-metadata path, counting only items with a metadata
            // hit.
            allPages = countItems == 0 ? 1 : countItems % maxItemsPerPages == 0 ? countItems / maxItemsPerPages : (countItems / maxItemsPerPages) + 1;

            // Empty when the page lies past the last hit, while allPages still reports the real
            // page count.
            return itemsWithMetadata;
        }
    }
}
