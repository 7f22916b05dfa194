using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Sitecore;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Data.Managers;
using Sitecore.Text;
using Sitecore.Web.UI.WebControls;

using Sitecore.SharedSource.BrightcoveIntegration.Containers;
using Sitecore.SharedSource.BrightcoveIntegration.SitecoreUtil;
using Sitecore.SharedSource.BrightcoveIntegration.SitecoreUtil.Entity;
using Sitecore.SharedSource.BrightcoveIntegration.SitecoreUtil.Extensions;
using Sitecore.SharedSource.BrightcoveIntegration.Utilities;

namespace Sitecore.SharedSource.BrightcoveIntegration.SitecoreUtil.Utilities
{
    /// <summary>
    /// Helper methods dealing with SC items
    /// </summary>
    public static class BrightcoveItemUtil
    {
        /// <summary>
        /// Gets the content editor link to open from the back edit button.
        /// </summary>
        /// <param name="guid">Item's guid</param>
        /// <param name="lang">Item's language</param>
        /// <returns>the content editor link</returns>
        public static string GetInternalItemLink(string guid, string lang)
        {
            // The same guid fills both the id and the fo parameters.
            return string.Format("/sitecore/shell/sitecore/content/Applications/Content Editor.aspx?id={0}&la={1}&fo={0}", guid, lang);
        }

        /// <summary>
        /// Gets the first ancestor item based on the given template.
        /// </summary>
        /// <param name="currentItem">current item.</param>
        /// <param name="topLevelTemplateID">Template ID of the top level item</param>
        /// <returns></returns>
        public static Item GetTopLevelItem(Item currentItem, string topLevelTemplateID)
        {
            // The current item is not an ancestor, so it is never returned even if it has the
            // template.
            List<Item> ancestors = new List<Item>(currentItem.Axes.GetAncestors());

            // This is a case-sensitive string compare, so the template ID must be in the braced
            // uppercase form that ID.ToString() gives. Returns the first match in GetAncestors
            // order, or null if no ancestor has this template.
            return ancestors.Where(i => i.TemplateID.ToString().Equals(topLevelTemplateID)).FirstOrDefault();
        } 

        /// <summary>
        /// Getting the tag folder item from the account item
        /// </summary>
        /// <param name="accountItem">An item with Brightcove Library section as a child</param>
        /// <returns></returns>
        public static Item GetTagFolderItem(Item accountItem)
        {
            // Looks one level below the management folder for a child with the tag folder
            // template. SelectSingleItem returns null when there is none.
            return accountItem.ChildByTemplate("Brightcove Library Management Folder")
                              .Axes.SelectSingleItem(string.Format("./*[@@templateid='{0}']", "{1AB8F9CB-2963-425B-B922-ED6D1F5EA86B}"));
        }

        #region Get BrightcoveAccount Item

        /// <summary>
        /// Gets the BC Account item.
        /// </summary>
        /// <param name="currentItem">current item</param>
        /// <returns></returns>
        public static Item GetAccountItem(Item currentItem)
        {
            // The account item is the ancestor that has the account template ID.
            return GetTopLevelItem(currentItem, "{CF69F1EE-1E8D-4F1F-97E5-56AD4E76A6CF}");
        }

        /// <summary>
        /// Gets the account item using playlist item
        /// </summary>
        /// <param name="currentItem">current Playlist item</param>
        /// <returns>Brighcove Account item</returns>
        public static Item GetAccountItem(PlaylistItem currentItem)
        {
            // Same lookup as GetTopLevelItem; keep this template ID the same as in the other
            // overloads.
            List<Item> ancestors = new List<Item>(currentItem.playlistItem.Axes.GetAncestors());

            return ancestors.Where(i => i.TemplateID.ToString().Equals("{CF69F1EE-1E8D-4F1F-97E5-56AD4E76A6CF}")).FirstOrDefault();
        }

        /// <summary>
        /// Gets the account item using video item
        /// </summary>
        /// <param name="currentItem">current Video item</param>
        /// <returns>Brighcove Account item</returns>
        public static Item GetAccountItem(VideoItem currentItem)
        {
            List<Item> ancestors = new List<Item>(currentItem.videoItem.Axes.GetAncestors());

            return ancestors.Where(i => i.TemplateID.ToString().Equals("{CF69F1EE-1E8D-4F1F-97E5-56AD4E76A6CF}")).FirstOrDefault();
        }

        /// <summary>
        /// Gets the account item using Player item
        /// </summary>
        /// <param name="currentItem">current Player item</param>
        /// <returns></returns>
        public static Item GetAccountItem(PlayerItem currentItem)
        {
            List<Item> ancestors = new List<Item>(currentItem.playerItem.Axes.GetAncestors());

            return ancestors.Where(i => i.TemplateID.ToString().Equals("{CF69F1EE-1E8D-4F1F-97E5-56AD4E76A6CF}")).FirstOrDefault();
        } 
        #endregion

        /// <summary>
        /// Get the pipe delimted or comma delimited list of tag id(s).
        /// </summary>
        /// <param name="currentItem">current video item.</param>
        /// <param name="tagCollection">the tag list.</param>
        /// <param name="tagDictionary">the dictionary of existing taglist</param>
        /// <returns>the tag id</returns>
        public static string GetTagList(Item currentItem, BCCollection<string> tagCollection, ref Dictionary<string, string> tagDictionary)
        {
            // Tags are always looked up and created in master, whatever the context database is.
            Database master = Database.GetDatabase("master");
            TemplateItem tagTemplate = (TemplateItem)master.GetItem(ID.Parse("{0AA95C4E-4C9C-4808-BA22-8D0221F2EE1E}"));
            Item accountItem = GetAccountItem(currentItem);
            Item tagFolderItem = GetTagFolderItem(accountItem);

            StringBuilder bcTagIDs = new StringBuilder();

            // tagDictionary is shared by reference and maps raw tag text to item ID. It persists
            // across calls, so each tag is queried at most once per dictionary.
            foreach (string tag in tagCollection)
            {
                string tagID = null;

                if (!tagDictionary.TryGetValue(tag, out tagID))
                {
                    // An empty tag skips the lookup and falls through to creation below.
                    if (!string.IsNullOrEmpty(tag))
                    {
                        // Existing tags may sit in a child folder named after their first character,
                        // e.g. "Sports" under "S", or directly under the tag folder. Children are
                        // matched by the valid item name, so no query text is built from the tag.
                        string tagIndex = tag.Substring(0, 1);
                        string validName = ItemUtil.ProposeValidItemName(tag);
                        Item indexFolder = tagFolderItem.Children[tagIndex];
                        Item tagItem = (indexFolder != null ? indexFolder.Children[validName] : null) ?? tagFolderItem.Children[validName];

                        if (tagItem != null)
                        {
                            tagID = tagItem.ID.ToString();
                            // Add cannot hit a duplicate key here because TryGetValue just failed
                            // for this tag.
                            tagDictionary.Add(tag, tagID);
                        }
                    }
                }

                // Reached only when the tag is neither cached nor found. The new item goes
                // straight under the tag folder, not under a first-character folder.
                if (string.IsNullOrEmpty(tagID))
                {
                    // The item name is made valid for Sitecore, but the dictionary key stays the
                    // raw tag text.
                    string tagName = ItemUtil.ProposeValidItemName(tag); 
                    tagID = tagFolderItem.Add(tagName, tagTemplate).ID.ToString();
                    tagDictionary.Add(tag, tagID);
                }

                if (!string.IsNullOrEmpty(tagID))
                {
                    // IDs are joined with "|", e.g. "{id1}|{id2}".
                    if (bcTagIDs.Length > 0) bcTagIDs.Append("|");
                    bcTagIDs.Append(tagID);
                }
            }

            return bcTagIDs.ToString();
        }
    }
}
