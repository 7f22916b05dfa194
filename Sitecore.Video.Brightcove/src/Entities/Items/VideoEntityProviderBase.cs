using System.Collections.Generic;
using System.Configuration.Provider;
using System.Linq;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;

namespace Sitecore.Video.Brightcove.Entities.Items
{
    public abstract class VideoEntityProviderBase : ProviderBase
    {
        protected VideoEntityProviderBase()
        {
        }

        public abstract AccountItem GetAccountItem(long publisherId, Database db);
        public abstract VideoLibraryItem GetVideoLibraryItem(long publisherId, Database db);
        public abstract VideoLibraryItem GetVideoLibraryItem(AccountItem accountItem);
        public abstract PlaylistLibraryItem GetPlaylistLibraryItem(long publisherId, Database db);
        public abstract PlaylistLibraryItem GetPlaylistLibraryItem(AccountItem accountItem);
        public abstract PlayerLibraryItem GetPlayerLibraryItem(long publisherId, Database db);
        public abstract PlayerLibraryItem GetPlayerLibraryItem(AccountItem accountItem);
        public abstract TagFolderItem GetTagFolderItem(long publisherId, Database db);
        public abstract TagFolderItem GetTagFolderItem(AccountItem accountItem);

        public abstract Item GetTagItem(string tagName, TagFolderItem tagFolderItem);

        public abstract List<Item> CreateTagItems(List<string> tagNames, TagFolderItem tagFolderItem);

        public abstract Item GetVideoItem(long videoId, Database db);
        public abstract Item GetPlaylistItem(long playlistId, Database db);
        public abstract Item GetPlayerItem(long playerId, Database db);
        public abstract PlayerItem GetPlayerItem(Item item);

        public abstract AccountItem GetAccountItem(Item item);

        public abstract bool IsVideoItem(Item item);
        public abstract bool IsPlaylistItem(Item item);
        public abstract bool IsVideoPlayerItem(Item item);
        public abstract bool IsPlaylistPlayerItem(Item item);
        
        public virtual Item GetDescendantByFieldValue(Item rootItem, string fieldName, string value)
        {
            Assert.ArgumentNotNull(rootItem, "rootItem");
            Assert.ArgumentNotNullOrEmpty(fieldName, "fieldName");

            var queryString = string.Format(".//*[@#{0}# = '{1}']", fieldName, value);
            return rootItem.Axes.SelectSingleItem(queryString);
        }

        public virtual Item GetDescendantByItemName(Item rootItem, string itemName)
        {
            Assert.ArgumentNotNull(rootItem, "rootItem");
            Assert.ArgumentNotNullOrEmpty(itemName, "itemName");

            var queryString = string.Format(".//*[@@name = '{0}']", itemName);
            return rootItem.Axes.SelectSingleItem(queryString);
        }

        /// <summary>
        /// Has no argument check, so a null item throws when its Axes are read. The ancestors are
        /// copied to a list, and the first one whose template ID equals ancestorTemplateId is
        /// returned, or null if none does.
        /// </summary>
        public virtual Item GetFirstAncestor(Item item, ID ancestorTemplateId)
        {
            var ancestors = new System.Collections.Generic.List<Item>(item.Axes.GetAncestors());

            return ancestors.FirstOrDefault(ancestorItem => ancestorItem.TemplateID.Equals(ancestorTemplateId));
        }

        public virtual Item GetDescendantFromTemplateId(Item rootItem, ID templateId)
        {
            Assert.ArgumentNotNull(rootItem, "rootItem");
            Assert.ArgumentCondition(!templateId.IsNull, "templateId", "templateId cannot be null");
            
            var queryString = string.Format(".//*[@@templateid='{0}']", templateId);
            return rootItem.Axes.SelectSingleItem(queryString);
        }

        /// <summary>
        /// Looks at direct children only and returns the first match; GetChildrenByTemplateId uses
        /// the same query but returns every match.
        /// </summary>
        public virtual Item GetChildByTemplateId(Item parentItem, ID templateId)
        {
            Assert.ArgumentNotNull(parentItem, "parentItem");

            var queryString = string.Format("./*[@@templateid='{0}']", templateId);
            return parentItem.Axes.SelectSingleItem(queryString);
        }

        public virtual Item[] GetChildrenByTemplateId(Item parentItem, ID templateId)
        {
            Assert.ArgumentNotNull(parentItem, "parentItem");

            var queryString = string.Format("./*[@@templateid='{0}']", templateId);
            return parentItem.Axes.SelectItems(queryString);
        }

        /// <summary>
        /// Uses the same template test as GetDescendantFromTemplateId across all descendants,
        /// returning every match, but without that method's templateId check.
        /// </summary>
        public virtual Item[] GetDescendantsByTemplateId(Item parentItem, ID templateId)
        {
            Assert.ArgumentNotNull(parentItem, "parentItem");

            var queryString = string.Format(".//*[@@templateid='{0}']", templateId);
            return parentItem.Axes.SelectItems(queryString);
        }

        /// <summary>
        /// Matches on template name text rather than ID, so renaming a template changes which items
        /// match.
        /// </summary>
        public virtual Item[] GetChildrenByTemplateName(Item parentItem, string templateName)
        {
            Assert.ArgumentNotNull(parentItem, "parentItem");
            Assert.ArgumentNotNullOrEmpty(templateName, "templateName");

            var queryString = string.Format("./*[@@templatename='{0}']", templateName);
            return parentItem.Axes.SelectItems(queryString);
        }

        public virtual Item GetChildByTemplateName(Item parentItem, string templateName)
        {
            Assert.ArgumentNotNull(parentItem, "parentItem");
            Assert.ArgumentNotNullOrEmpty(templateName, "templateName");

            var queryString = string.Format("./*[@@templatename='{0}']", templateName);
            return parentItem.Axes.SelectSingleItem(queryString);
        }

        public virtual Item GetChildByNames(Item parentItem, string templateName, string itemName, bool requireBoth)
        {
            Assert.ArgumentNotNull(parentItem, "parentItem");
            Assert.ArgumentNotNullOrEmpty(templateName, "templateName");
            Assert.ArgumentNotNullOrEmpty(itemName, "itemName");

            var op = requireBoth ? "and" : "or";
            string queryString = string.Format("./*[@@templatename ='{0}' {1} @@name = '{2}']", templateName, op, itemName);

            return parentItem.Axes.SelectSingleItem(queryString);
        }

        public virtual Item[] GetChildrenByTemplateNames(Item parentItem, System.Collections.Generic.List<string> templateNames)
        {
            Assert.ArgumentNotNull(parentItem, "parentItem");
            Assert.ArgumentNotNull(templateNames, "templateNames");

            var templateNameTerms = new System.Collections.Generic.List<string>();
            foreach (var templateName in templateNames.Distinct())
            {
                var templateNameTerm = string.Format("@@templatename='{0}'", templateName);
                templateNameTerms.Add(templateNameTerm);
            }

            var templateNameComparison = string.Join(" or ", templateNameTerms.ToArray());
            var queryString = string.Format("./*[{0}]", templateNameComparison);
            return parentItem.Axes.SelectItems(queryString);
        }

        /// <summary>
        /// Wraps the single name in a list, so the plural overload builds the query and performs
        /// the argument checks.
        /// </summary>
        public virtual Item[] GetDescendantsByTemplateName(Item parentItem, string templateName)
        {
            var templateNames = new System.Collections.Generic.List<string> { templateName };

            return GetDescendantsByTemplateNames(parentItem, templateNames);
        }

        public virtual Item[] GetDescendantsByTemplateNames(Item parentItem, System.Collections.Generic.List<string> templateNames)
        {
            Assert.ArgumentNotNull(parentItem, "parentItem");
            Assert.ArgumentNotNull(templateNames, "templateNames");

            var templateNameTerms = new System.Collections.Generic.List<string>();
            foreach (var templateName in templateNames.Distinct())
            {
                var templateNameTerm = string.Format("@@templatename='{0}'", templateName);
                templateNameTerms.Add(templateNameTerm);
            }

            var templateNameComparison = string.Join(" or ", templateNameTerms.ToArray());
            var queryString = string.Format(".//*[{0}]", templateNameComparison);
            return parentItem.Axes.SelectItems(queryString);
        }
    }
}
