namespace Sitecore.Ooyala.Manager.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Sitecore;
    using Sitecore.Configuration;
    using Sitecore.Data;
    using Sitecore.Data.Items;
    using Sitecore.Diagnostics;
    using Sitecore.Ooyala.Manager.Enums;
    using Sitecore.Ooyala.Manager.Validators;
    using Sitecore.Ooyala.Provider.Logic.MediaObjects;
    using Sitecore.Ooyala.Provider.Logic.Publish;
    using Sitecore.Resources.Media;
    using Sitecore.Xml.XPath;
    /// <summary>
    /// Helper for creating and locating account content items; inherits account lookups such as
    /// GetAccountItem and GetAccountRootItem.
    /// </summary>
    public class ItemHelper : AccountHelper
    {
        /// <summary>
        /// Converts name to Sitecore avaliable item name
        /// </summary>
        /// <param name="name">customer input name string </param>
        /// <returns>Validated item name</returns>
        public static string NameNormalization(string name)
        {
            return ItemUtil.ProposeValidItemName(name);
        }

        /// <summary>
        /// Method for Item handling while creating new Sitecore Ooyala item
        /// </summary>
        /// <param name="item">Created item</param>
        /// <returns>Result of the account editor, or an empty string</returns>
        public static string CreateItem(Item item)
        {
            // Every created item must sit under an account with its parameters filled in;
            // otherwise nothing is dispatched and an empty string is returned.
            Item accountItem = GetAccountItem(item);
            if (AccountItemValidator.AccountParameterIsNullOrEmpty(accountItem))
            {
                return string.Empty;
            }

            var manager = OoyalaManager.Instance.GetAccountManager(accountItem);
            if (manager == null)
            {
                return string.Empty;
            }

            // Dispatch is by full template path, so renaming or moving a template silently drops
            // it into the empty-string fallthrough.
            switch (item.Template.FullName)
            {
                case "Ooyala/Ooyala Video":
                    {
                        // Page editor mode is detected only by the query string value "1"; any
                        // other value opens the content editor form.
                        bool isPageEdit = Web.WebUtil.GetQueryString("isPageEditor") == "1";
                        manager.AccountVideoUploadManager.RunCreateVideoForm(item, isPageEdit);
                        // The new video item stays hidden after the upload form runs;
                        // EditMediaItem with doUnlock set is what makes it visible again.
                        item.Editing.BeginEdit();
                        item.Appearance.Hidden = true;
                        item.Editing.EndEdit();
                        break;
                    }

                case "Ooyala/Ooyala Channel":
                    {
                        return manager.AccountContentEditor.Create(item);
                    }

                case "Ooyala/Ooyala Video Player":
                    {
                        return manager.AccountMediaPlayerEditor.Create(item);
                    }

                case "Ooyala/Ooyala Label":
                    {
                        return manager.AccountLabelsEditor.Create(item);
                    }
            }

            return string.Empty;
        }
        /// <summary>
        /// Get item in defined account by embed code
        /// </summary>
        /// <param name="accountItem">account item</param>
        /// <param name="embed">Embed code</param>
        /// <param name="contentType">Content type</param>
        /// <returns>Item</returns>
        public static Item GetItemByEmbedCode(Item accountItem, string embed, ContentType contentType)
        {
            Item rootItem = null;
            // Channels, videos and media elements match on the "Embed" field; players and labels
            // switch to their "ID" field below.
            string fieldNmae = "Embed";
            switch (contentType)
            {
                case ContentType.Channel:
                    rootItem = GetAccountRootItem(accountItem, "Ooyala/Media Content");
                    break;
                case ContentType.Video:
                    rootItem = GetAccountRootItem(accountItem, "Ooyala/Media Content");
                    break;
                case ContentType.Players:
                    rootItem = GetAccountRootItem(accountItem, "Ooyala/Players List");
                    fieldNmae = "ID";
                    break;
                case ContentType.Label:
                    rootItem = GetAccountRootItem(accountItem, "Ooyala/Labels List");
                    fieldNmae = "ID";
                    break;
                case ContentType.MediaElements:
                    rootItem = GetAccountRootItem(accountItem, "Ooyala/Media Content");
                    break;
            }

            // An unknown content type, or an account without the matching root folder, yields null
            // rather than an exception.
            return rootItem != null ? GetItemByEmbedCodeInMediaContent(rootItem, embed, fieldNmae) : null;
        }

        /// <summary>
        /// Get item by embed code in the account whose item holds the given API key and secret
        /// </summary>
        /// <param name="account">Ooyala account</param>
        /// <param name="embed">Embed code</param>
        /// <param name="contentType">Content type</param>
        /// <returns>Item, or null when no account item holds these credentials</returns>
        public static Item GetItemByEmbedCode(Provider.Logic.Account account, string embed, ContentType contentType)
        {
            Item accountItem = (GetAccountItems(null) ?? new List<Item>()).FirstOrDefault(item => item["Api Key"] == account.APIKey && item["Api Secret"] == account.APISecret);
            return accountItem != null ? GetItemByEmbedCode(accountItem, embed, contentType) : null;
        }

        /// <summary>
        /// Get item from Media Content folder by embed code
        /// </summary>
        /// <param name="mediaContentItem">Media Content item</param>
        /// <param name="embed">Embed code</param>
        /// <param name="fieldId">ID of the field that holds the embed code</param>
        /// <returns>Item</returns>
        public static Item GetItemByEmbedCodeInMediaContent(Item mediaContentItem, string embed, ID fieldId)
        {
            if (mediaContentItem == null || !mediaContentItem.HasChildren)
            {
                return null;
            }

            return mediaContentItem.Axes.GetDescendants().FirstOrDefault(item => item[fieldId] == embed);
        }

        /// <summary>
        /// Get item from Media Content folder by embed code
        /// </summary>
        /// <param name="mediaContentItem">Media Content item</param>
        /// <param name="embed">Embed code</param>
        /// <param name="fieldName">fielName</param>
        /// <returns>Item</returns>
        public static Item GetItemByEmbedCodeInMediaContent(Item mediaContentItem, string embed, string fieldName)
        {
            if (mediaContentItem == null)
            {
                return null;
            }

            if (!mediaContentItem.HasChildren)
            {
                return null;
            }

            // Searches every descendant, not just direct children, and returns the first match in
            // tree order; duplicates past the first are never seen. The comparison is exact and
            // case-sensitive.
            return mediaContentItem.Axes.GetDescendants().Where(item => item[fieldName] == embed).FirstOrDefault();
        }

        /// <summary>
        /// Get all items from Media Content folder by template type
        /// </summary>
        /// <param name="rootItem">Media Content item</param>
        /// <param name="type">ContentType type</param>
        /// <returns>List of items</returns>
        public static List<Item> GetChildren(Item rootItem, ContentType type)
        {
            string templateName = string.Empty;
            switch (type)
            {
                case ContentType.Channel:
                    templateName = "Ooyala/Ooyala Channel";
                    break;
                case ContentType.Video:
                    templateName = "Ooyala/Ooyala Video";
                    break;
                case ContentType.Players:
                    templateName = "Ooyala/Ooyala Video Player";
                    break;
                case ContentType.Label:
                    templateName = "Ooyala/Ooyala Label";
                    break;
            }

            // An unmapped type such as MediaElements leaves templateName empty, so the result is
            // an empty list. rootItem must not be null.
            return rootItem.Axes.GetDescendants().Where(item => item.Template.FullName == templateName).ToList();
        }

        /// <summary>
        /// Convert type from CMS object to reference template
        /// </summary>
        /// <param name="type">string representative of sitecore template type</param>
        /// <returns>String reference</returns>
        public static string GetContentType(string type)
        {
            // Compares full CLR type names, so the string must be exactly Type.FullName; anything
            // else maps to the account template.
            if (typeof(Sitecore.Ooyala.Provider.Logic.MediaObjects.Video).FullName == type)
            {
                return "Ooyala/Ooyala Video";
            }

            if (typeof(Sitecore.Ooyala.Provider.Logic.MediaObjects.Channel).FullName == type)
            {
                return "Ooyala/Ooyala Channel";
            }

            return "Ooyala/Ooyala Account";
        }

        /// <summary>
        /// Split multilist guid fields to guid list
        /// </summary>
        /// <param name="channel">item</param>
        /// <returns>List of guids</returns>
        public static List<Guid> GetGuidList(Item channel)
        {
            var list = new List<Guid>();
            var videoList = channel["VideoList"];
            // The multilist is stored as "{guid}|{guid}"; braces are stripped before splitting,
            // and segments that are not GUIDs are dropped. For example, "{A}|bad|{B}" yields two
            // GUIDs when A and B parse. An empty field gives an empty list.
            List<string> videoGuidList = videoList.Replace("{", string.Empty).Replace("}", string.Empty).Split('|').ToList();
            Guid guid;
            foreach (string segment in videoGuidList)
            {
                bool isGuid = Guid.TryParse(segment, out guid);
                if (isGuid)
                {
                    list.Add(guid);
                }
            }

            return list;
        }

        /// <summary>
        /// Declare Ooyala type and tepmplate name for new account item
        /// </summary>
        /// <param name="ooyalaObject">object</param>
        /// <returns>string</returns>
        public static string InitTemplateName(object ooyalaObject)
        {
            // Order matters only if these media types inherit from one another; the first matching
            // check wins. Unknown objects give an empty string.
            if (ooyalaObject is Channel)
            {
                return "Ooyala/Ooyala Channel";
            }

            if (ooyalaObject is Video)
            {
                return "Ooyala/Ooyala Video";
            }

            if (ooyalaObject as Player != null)
            {
                return "Ooyala/Ooyala Video Player";
            }

            if (ooyalaObject is Label)
            {
                return "Ooyala/Ooyala Label";
            }

            return string.Empty;
        }
    }
}
