#region Using

using System.Collections.Generic;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Media.CreateTags
{
    /// <summary>
    /// Processor for looking for tags items that do not yet exist in Sitecore.
    /// </summary>
    public class FindMissingTags
    {
        #region Processor

        /// <summary>
        /// Processes the specified args.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <exception cref="System.ArgumentNullException">args</exception>
        public virtual void Process(CreateTagsArgs args)
        {
            // TagNames must not be null, because it is enumerated without a check.
            Assert.ArgumentNotNull(args, "args");
            Assert.ArgumentNotNull(args.TagFolderItem, "args.TagFolderItem");

            var folderItem = args.TagFolderItem;

            var newTagNames = new List<string>();
            foreach (var tagName in args.TagNames)
            {
                var tagItem = VideoEntityManager.GetTagItem(tagName, folderItem);
                if (tagItem == null)
                {
                    newTagNames.Add(tagName);
                }
            }
            // NewTagNames stays untouched when every tag already exists, so CreateNewTags returns
            // early.
            if (newTagNames.Count > 0)
            {
                args.NewTagNames = newTagNames;
            }
        }

        #endregion
    }
}
