/*
 * Finds Video and Channel items below a given item that match filters on media type, status, name,
 * description, created and updated dates, and custom metadata. The unpaged SearchMedia applies
 * every filter and returns all matches; the short overloads call it with the other filters off,
 * and most of them allow every status through GetFullStatus. The paged overload reads the page
 * size from a settings item in master, then either pages the plain query itself or hands off to
 * SearchWithMetadata when metadata criteria are present. Page numbers are zero-based and allPages
 * is always at least 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Ooyala.Manager.Constants;
using Sitecore.Ooyala.MediaContent;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Data.Items;
using Sitecore.Data;

namespace Sitecore.Ooyala.Searching
{
    public class Searcher
    {
        /// <summary>
        /// Unpaged search over Video and Channel descendants. The status string is tested with
        /// Contains against the item's own status, so a combined status string admits several
        /// statuses. Null name or description text means no filter. A stored date that can't be
        /// parsed lets the item pass the date filter. If metadataExp is not null, all three of its
        /// lists must be non-null.
        /// </summary>
        public static List<Item> SearchMedia(Item currentItem, OoyalaConstants.MediaType type, string status, string nameText, string descriptionText, DateTime? createdFrom, DateTime? createdTo, DateTime? updatedFrom, DateTime? updatedTo, MetadataExpression metadataExp)
        {
            // date is shared by all four date clauses; each TryParse overwrites it before the
            // comparison in the same clause reads it.
            DateTime date;
            // The query is deferred and runs once, in the foreach below. A type other than All
            // keeps items whose template name contains the type's name, both lower-cased.
            var allItems = from item in currentItem.Axes.GetDescendants()
                           where (item.TemplateID == Templates.Video.TemplateID || item.TemplateID == Templates.Channel.TemplateID)
                              && (type == OoyalaConstants.MediaType.All || item.Template.Name.ToLower().Contains(type.ToString().ToLower()))
                              && (status.Contains(item[Templates.MediaElement.Status])
                              && (string.IsNullOrEmpty(nameText) || item[Templates.MediaElement.Name].ToLower().Contains(nameText.ToLower()))
                              && (string.IsNullOrEmpty(descriptionText) || item[Templates.MediaElement.Description].ToLower().Contains(descriptionText.ToLower())))
                              && ((createdFrom == null) || (!DateTime.TryParse(item[Templates.MediaElement.CreatedAt], out date)) || (date >= createdFrom.Value))
                              && ((createdTo == null) || (!DateTime.TryParse(item[Templates.MediaElement.CreatedAt], out date)) || (date <= createdTo.Value))
                              && ((updatedFrom == null) || (!DateTime.TryParse(item[Templates.MediaElement.UpdatedAt], out date)) || (date >= updatedFrom.Value))
                              && ((updatedTo == null) || (!DateTime.TryParse(item[Templates.MediaElement.UpdatedAt], out date)) || (date <= updatedTo.Value))
                           select item;

            var returnAllItems = new List<Item>();
            foreach (var m in allItems)
            {
                if (metadataExp != null)
                {
                    // A default pair has a null Key, which serves as the no-match signal when no
                    // entry matches or when all criteria are empty.
                    KeyValuePair<string, string> kvp = new KeyValuePair<string, string>();
                    // Metadata is parsed only when there is at least one criterion to test.
                    if (metadataExp.Keys.Count > 0 || metadataExp.Texts.Count > 0 || metadataExp.Vals.Count > 0)
                    {
                        var allMetadata = MediaContentManager.ConvertMetadataStringValueToDictionary(m[Templates.MediaElement.CustomMetadata]);
                        // An entry matches when its key is in Keys, its value contains Texts[key]
                        // ignoring case, or its value equals one of Vals[key]; the first matching
                        // entry admits the item. Example: Texts {"genre":"doc"} admits an item
                        // whose genre is "Documentary".
                        kvp = allMetadata.Where(i => metadataExp.Keys.Contains(i.Key) || (metadataExp.Texts.ContainsKey(i.Key) && i.Value.ToLower().Contains(metadataExp.Texts[i.Key].ToLower()))
                            || (metadataExp.Vals.ContainsKey(i.Key) && metadataExp.Vals[i.Key].Contains(i.Value))).FirstOrDefault();
                    }

                    // Empty criteria lists admit every item, the same as a null metadataExp.
                    if ((metadataExp.Keys.Count == 0 && metadataExp.Texts.Count == 0 && metadataExp.Vals.Count == 0)
                        || kvp.Key != null)
                    {
                        returnAllItems.Add(m);
                    }
                }
                else
                {
                    returnAllItems.Add(m);
                }
            }

            return returnAllItems;
        }

        public static List<Item> SearchMedia(Item currentItem, OoyalaConstants.MediaType type, string status, string nameText, string descriptionText, DateTime? createdFrom, DateTime? createdTo, DateTime? updatedFrom, DateTime? updatedTo, MetadataExpression metadataExp, int pageNumber, out int allPages)
        {
            DateTime date;
            // Page size comes from the settings item in master and falls back to 10 when the item
            // is missing or the field does not parse; TryParse leaves 0 on failure, hence the
            // reset.
            var db = Sitecore.Data.Database.GetDatabase("master");
            var settings = db.GetItem(OoyalaConstants.Paths.Items.Settings);
            var itemNumberPerPages = 10;
            if (settings != null)
            {
                var number = settings[Templates.Settings.ItemsNumberPerPage];
                if (!int.TryParse(number, out itemNumberPerPages))
                {
                    itemNumberPerPages = 10;
                }

            }
            // Number of matches to skip; pageNumber is zero-based, so pageNumber 2 with 10 per
            // page skips 20 and shows matches 21 to 30.
            var itemsForCount = itemNumberPerPages * pageNumber;

            // The non-short-circuit & is true only when all three lists are empty; then paging
            // runs over the query here, otherwise SearchWithMetadata scans every match.
            if (metadataExp == null || ((metadataExp.Keys.Count == 0) & (metadataExp.Texts.Count == 0) & (metadataExp.Vals.Count == 0)))
            {
                // Same filters as the unpaged overload, except that a name or description filter
                // is off only when its text equals string.Empty.
                var allItems = from item in currentItem.Axes.GetDescendants()
                               where (item.TemplateID == Templates.Video.TemplateID || item.TemplateID == Templates.Channel.TemplateID)
                               && (type == OoyalaConstants.MediaType.All || item.Template.Name.ToLower().Contains(type.ToString().ToLower()))
                               && (status.Contains(item[Templates.MediaElement.Status])
                               && ((nameText == string.Empty) | item[Templates.MediaElement.Name].ToLower().Contains(nameText.ToLower()))
                               && ((descriptionText == string.Empty) | item[Templates.MediaElement.Description].ToLower().Contains(descriptionText.ToLower())))
                               && ((!createdFrom.HasValue) || (!DateTime.TryParse(item[Templates.MediaElement.CreatedAt], out date)) || (date >= createdFrom.Value))
                               && ((!createdTo.HasValue) || (!DateTime.TryParse(item[Templates.MediaElement.CreatedAt], out date)) || (date <= createdTo.Value))
                               && ((!updatedFrom.HasValue) || (!DateTime.TryParse(item[Templates.MediaElement.UpdatedAt], out date)) || (date >= updatedFrom.Value))
                               && ((!updatedTo.HasValue) || (!DateTime.TryParse(item[Templates.MediaElement.UpdatedAt], out date)) || (date <= updatedTo.Value))
                               select item;

                // Each element carries the total match count, found by re-running the whole filter
                // over the descendants, so the count can be read from any element of the page.
                var currentPageItems = from item in allItems
                                       select new
                                       {
                                           Item = item,
                                           Count = (from i in currentItem.Axes.GetDescendants()
                                                    where (i.TemplateID == Templates.Video.TemplateID || i.TemplateID == Templates.Channel.TemplateID)
                                                    && (type == OoyalaConstants.MediaType.All || i.Template.Name.ToLower().Contains(type.ToString().ToLower()))
                                                    && (status.Contains(i[Templates.MediaElement.Status])
                                                    && ((nameText == string.Empty) | i[Templates.MediaElement.Name].ToLower().Contains(nameText.ToLower()))
                                                    && ((descriptionText == string.Empty) | i[Templates.MediaElement.Description].ToLower().Contains(descriptionText.ToLower())))
                                                    && ((!createdFrom.HasValue) || (!DateTime.TryParse(i[Templates.MediaElement.CreatedAt], out date)) || (date >= createdFrom.Value))
                                                    && ((!createdTo.HasValue) || (!DateTime.TryParse(i[Templates.MediaElement.CreatedAt], out date)) || (date <= createdTo.Value))
                                                    && ((!updatedFrom.HasValue) || (!DateTime.TryParse(i[Templates.MediaElement.UpdatedAt], out date)) || (date >= updatedFrom.Value))
                                                    && ((!updatedTo.HasValue) || (!DateTime.TryParse(i[Templates.MediaElement.UpdatedAt], out date)) || (date <= updatedTo.Value))
                                                    select i).Count()
                                       };
                var pageItems = currentPageItems.Skip(itemsForCount).Take(itemNumberPerPages).ToList();
                // An empty page, including one past the last match, gives a count of 0 and so
                // reports 1 page.
                var count = pageItems.Count == 0 ? 0 : pageItems[0].Count;
                // Ceiling of count over page size: 25 matches at 10 per page give 2 full pages
                // plus 1, so 3, while exactly 20 give 2.
                allPages = (count == 0) ? 1 : ((count % itemNumberPerPages == 0) ? count / itemNumberPerPages : (count / itemNumberPerPages) + 1);
                return pageItems.Select(g => g.Item).ToList();
            }

            // The Search with Metadata get All items and going through all of them
            return SearchWithMetadata(currentItem, type, status, nameText, descriptionText, createdFrom, createdTo, updatedFrom, updatedTo, metadataExp, pageNumber, out allPages, itemNumberPerPages);
        }

        /// <summary>
        /// The short overloads pass null for the filters they omit, which the unpaged search treats
        /// as no filter.
        /// </summary>
        public static List<Item> SearchMedia(Item currentItem, OoyalaConstants.MediaType type)
        {
            return SearchMedia(currentItem, type, GetFullStatus(), null, null, null, null, null, null, null);
        }

        public static List<Item> SearchMedia(Item currentItem, string status)
        {
            return SearchMedia(currentItem, OoyalaConstants.MediaType.All, status, null, null, null, null, null, null, null);
        }

        public static List<Item> SearchMedia(Item currentItem, DateTime? createdFrom, DateTime? createdTo, DateTime? updatedFrom, DateTime? updatedTo)
        {
            return SearchMedia(currentItem, OoyalaConstants.MediaType.All, GetFullStatus(), null, null, createdFrom, createdTo, updatedFrom, updatedTo, null);
        }

        public static List<Item> SearchMedia(Item currentItem, MetadataExpression metadataExp)
        {
            return SearchMedia(currentItem, OoyalaConstants.MediaType.All, GetFullStatus(), null, null, null, null, null, null, metadataExp);
        }

        public static List<Item> SearchMedia(Item currentItem, string nameText, string descriptionText)
        {
            return SearchMedia(currentItem, OoyalaConstants.MediaType.All, GetFullStatus(), nameText, descriptionText, null, null, null, null, null);
        }

        /// <summary>
        /// Joining every StatusType name with commas gives a string that contains each status name,
        /// so the substring status test admits all of them.
        /// </summary>
        private static string GetFullStatus()
        {
            return string.Join(",", System.Enum.GetNames(typeof(MediaObject.StatusType)));
        }

        private static List<Item> SearchWithMetadata(Item currentItem, OoyalaConstants.MediaType type, string status, string nameText, string descriptionText, DateTime? createdFrom, DateTime? createdTo, DateTime? updatedFrom, DateTime? updatedTo, MetadataExpression metadataExp, int pageNumber, out int allPages, int maxItemsPerPages)
        {
            DateTime date;
            // The filtered list is materialised so the loop can index it and take its length once.
            var allItems = currentItem.Axes.GetDescendants().Where(item => item.TemplateID == Templates.Video.TemplateID || item.TemplateID == Templates.Channel.TemplateID)
                .Where(ii => (type == OoyalaConstants.MediaType.All || ii.Template.Name.ToLower().Contains(type.ToString().ToLower()))
                            && (status.Contains(ii[Templates.MediaElement.Status])
                            && ((nameText == string.Empty) | ii[Templates.MediaElement.Name].ToLower().Contains(nameText.ToLower()))
                            && ((descriptionText == string.Empty) | ii[Templates.MediaElement.Description].ToLower().Contains(descriptionText.ToLower())))
                            && ((!createdFrom.HasValue) || (!DateTime.TryParse(ii[Templates.MediaElement.CreatedAt], out date)) || (date >= createdFrom.Value))
                            && ((!createdTo.HasValue) || (!DateTime.TryParse(ii[Templates.MediaElement.CreatedAt], out date)) || (date <= createdTo.Value))
                            && ((!updatedFrom.HasValue) || (!DateTime.TryParse(ii[Templates.MediaElement.UpdatedAt], out date)) || (date >= updatedFrom.Value))
                            && ((!updatedTo.HasValue) || (!DateTime.TryParse(ii[Templates.MediaElement.UpdatedAt], out date)) || (date <= updatedTo.Value))).ToList();

            var i = 0;
            var iTo = allItems.Count;
            var returnAllItems = new List<Item>();
            var allMetadataItemsCount = 0;
            var addedItemsTillNow = 0;

            // Every item is tested against the metadata so the full match count is known for
            // allPages, while only one page of matches is kept.
            for (; i < iTo; i++)
            {
                KeyValuePair<string, string> kvp = new KeyValuePair<string, string>();
                var allMetadata = MediaContentManager.ConvertMetadataStringValueToDictionary(allItems[i][Templates.MediaElement.CustomMetadata]);
                // Same entry test as the unpaged search; the caller only gets here with a non-null
                // metadataExp that has at least one criterion.
                kvp = allMetadata.Where(entry => metadataExp.Keys.Contains(entry.Key) || (metadataExp.Texts.ContainsKey(entry.Key) && entry.Value.ToLower().Contains(metadataExp.Texts[entry.Key].ToLower()))
                    || (metadataExp.Vals.ContainsKey(entry.Key) && metadataExp.Vals[entry.Key].Contains(entry.Value))).FirstOrDefault();
                if (kvp.Key != null)
                {
                    // Matches are kept once pageNumber times the page size of them have been
                    // passed, until the page is full; with 10 per page and pageNumber 1, the 11th
                    // to 20th matches are returned.
                    if (allMetadataItemsCount >= (maxItemsPerPages * pageNumber) && addedItemsTillNow < maxItemsPerPages)
                    {
                        returnAllItems.Add(allItems[i]);
                        addedItemsTillNow++;
                    }
                    allMetadataItemsCount++;
                }
            }                               
            // Same ceiling as the plain path, so zero matches report 1 page.
            allPages = (allMetadataItemsCount == 0) ? 1 : ((allMetadataItemsCount % maxItemsPerPages == 0) ? allMetadataItemsCount / maxItemsPerPages : (allMetadataItemsCount / maxItemsPerPages) + 1);
            return returnAllItems;
        }
    }
}
