/*
 * Creates Sitecore tag items for the names in args.NewTagNames, which FindMissingTags fills only
 * when at least one tag has no item. Each tag goes under a folder inside the tag folder that is
 * named by the tag's upper-cased first letter, and that folder is created on demand. The new items
 * are gathered into args.NewTagItems. With no new names the method returns early and leaves
 * NewTagItems unset.
 */
#region Using

using System.Collections.Generic;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Media.CreateTags
{
    /// <summary>
    /// Processor for creating tags items that contain certain names. 
    /// </summary>
    public class CreateNewTags
    {
        #region Processor

        /// <summary>
        /// Processes the specified args.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <exception cref="System.ArgumentNullException">args</exception>
        public virtual void Process(CreateTagsArgs args)
        {
            Assert.ArgumentNotNull(args, "args");
            Assert.ArgumentNotNull(args.TagFolderItem, "args.TagFolderItem");

            // A null or empty list is the normal outcome when every tag already exists.
            if (args.NewTagNames == null || args.NewTagNames.Count == 0)
            {
                return;

            }

            var newTagItems = new List<Item>();

            // Items are created in list order. There is no check for an existing item of the same
            // name, so every entry leads to one Add call.
            foreach (var tagName in args.NewTagNames)
            {
                var tagItemParent = GetTagItemParent(tagName, args.TagFolderItem);
                var newTagItem = CreateNewTagItem(tagName, tagItemParent);
                newTagItems.Add(newTagItem);
            }

            // The list is assigned only once every item has been created.
            args.NewTagItems = newTagItems;
        }

        /// <summary>
        /// Creates the new tag item.
        /// </summary>
        /// <param name="tagName">Name of the tag.</param>
        /// <param name="parentItem">The parent item.</param>
        /// <returns>Item.</returns>
        protected virtual Item CreateNewTagItem(string tagName, Item parentItem)
        {
            var tagTemplateId = BrightcoveTemplates.Tag.ID;
            // The same name conversion is used in GetTagItemParent, so the letter folder matches
            // the first character of the item name.
            var newTagNameAsItemName = ItemUtil.ProposeValidItemName(tagName);
            Item newTagItem = parentItem.Add(newTagNameAsItemName, new TemplateID(tagTemplateId));

            Diagnostics.Log.Info(string.Format("(Pipeline) - CreateNewTags - Created new tag item {0} for the tag '{1}'.", newTagItem.ID, newTagNameAsItemName));

            return newTagItem;
        }


        /// <summary>
        /// Gets the tag item parent.
        /// </summary>
        /// <param name="tagName">Name of the tag.</param>
        /// <param name="tagFolderItem">The tag folder item.</param>
        /// <returns>Item.</returns>
        protected virtual Item GetTagItemParent(string tagName, TagFolderItem tagFolderItem)
        {
            var tagNameAsItemName = ItemUtil.ProposeValidItemName(tagName);
            // For example, the tag "news" gives the item name "news" and the parent folder "N";
            // "News" maps to "N" as well, so both cases share one folder.
            var tagItemParentName = tagNameAsItemName.Substring(0, 1).ToUpper();
            // The letter folder is searched for under the tag folder's inner item.
            var possibleTagItemParent = VideoEntityManager.GetDescendantByItemName(tagFolderItem.InnerItem, tagItemParentName);

            if (possibleTagItemParent == null)
            {
                // A missing letter folder is created with the standard Folder template, so later
                // tags with the same first letter reuse it.
                possibleTagItemParent = tagFolderItem.InnerItem.Add(tagItemParentName, new TemplateID(TemplateIDs.Folder));
                Diagnostics.Log.Info(string.Format("(Pipeline) - CreateNewTags - Created new parent item {0} for tags that start with '{1}'.", possibleTagItemParent.ID, tagItemParentName));

            }

            return possibleTagItemParent;
        }

        #endregion
    }
}
