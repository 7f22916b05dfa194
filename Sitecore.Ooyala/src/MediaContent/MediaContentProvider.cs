/*
 * Bridges Sitecore media items (videos, channels, labels) and the remote media service reached
 * through MediaManager. Edit, Create, Delete and DeleteVideoUnderChannel push item state out
 * through a MediaManager built per call from the owning account's API key and secret.
 * EditMediaItem pulls a MediaObject back into the item inside one edit block, calling SyncLabels,
 * SyncMetadata and SyncChannelVideoList to rebuild the list fields. Custom metadata travels as a
 * "{key},{value}|{key},{value}" string written by SyncMetadata and parsed by
 * ConvertMetadataStringValueToDictionary, and list fields hold brace-wrapped IDs joined by '|'.
 * Failures are logged at info level and turned into false, empty strings or unchanged values
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.Linq;
using System.Text;
using System.Xml.XPath;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Manager.Enums;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.Labels;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Managers;
using Sitecore.Xml.XPath;

namespace Sitecore.Ooyala.MediaContent
{
    public class MediaContentProvider : ProviderBase
    {
        /// <summary>
        /// Parses the metadata string produced by SyncMetadata. Splitting on any of '}', '|' or '{'
        /// turns each "{key},{value}" entry into five pieces, so key and value sit at offsets 1 and
        /// 3 of every five-piece group: "{a},{x}|{b},{y}" gives ["", "a", ",", "x", "", "", "b",
        /// ",", "y", ""], read as a=x and b=y. Keys or values containing any of the three
        /// characters shift this grouping. Blank keys, empty values and repeated keys are dropped,
        /// the first occurrence winning. value must not be null, since Split is called on it
        /// directly.
        /// </summary>
        public virtual Dictionary<string,string> ConvertMetadataStringValueToDictionary(string value)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            string[] metadataField = value.Split("}|{".ToCharArray());

            for (int i = 0, l = metadataField.Count(); i < l; i = i + 5)
            {
                // Guards the value read at i + 3 when a trailing group is incomplete.
                if (l > i + 3)
                {
                    string metadataKey = metadataField[i + 1];
                    string metadataValue = metadataField[i + 3];
                    if (!string.IsNullOrEmpty(metadataKey) && !string.IsNullOrWhiteSpace(metadataKey) && !result.Keys.Contains(metadataKey) && !string.IsNullOrEmpty(metadataValue))
                    { 
                        result.Add(metadataField[i+1], metadataValue);
                    }
                }
            }
            return result; 
        }

        /// <summary>
        /// Collects every distinct custom metadata value per key across parentItem and all its
        /// video and channel descendants. For example, three videos with genre drama, comedy and
        /// drama yield genre -&gt; [drama, comedy]. Each XPath hit is reloaded from the master
        /// database by its id attribute, so items missing there are skipped.
        /// </summary>
        public virtual Dictionary<string, List<string>> GetMetadata(Item parentItem)
        {
            Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();

            // Matches the item itself as well as its descendants, on either template ID.
            string xPath = string.Format("descendant-or-self::item[@tid='{0}'] | descendant-or-self::item[@tid='{1}']", Templates.Video.TemplateID, Templates.Channel.TemplateID);

            ItemNavigator itemNavigator = Factory.CreateItemNavigator(parentItem);

            XPathNodeIterator xPathNodeIterator = itemNavigator.Select(xPath);
            while (xPathNodeIterator.MoveNext())
            {
                if (xPathNodeIterator.Current != null)
                {
                    string id = xPathNodeIterator.Current.GetAttribute("id", string.Empty);
                    Item item = Database.Master.Items[id];
                    if (item != null)
                    {
                        Dictionary<string, string> values = ConvertMetadataStringValueToDictionary(item[Templates.MediaElement.CustomMetadata]);
                        foreach (KeyValuePair<string, string> keyValuePair in values)
                        {
                            if (result.ContainsKey(keyValuePair.Key))
                            {
                                List<string> list = result[keyValuePair.Key];
                                // Keeps each key's list free of duplicate values, in first-seen
                                // order.
                                if (!list.Contains(keyValuePair.Value))
                                {
                                    list.Add(keyValuePair.Value);
                                }
                            }
                            else
                            {
                                List<string> list = new List<string> { keyValuePair.Value };
                                result.Add(keyValuePair.Key, list);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Copies a MediaObject from the remote service into item within a single
        /// BeginEdit/EndEdit. Any exception cancels the item's pending field changes and is only
        /// logged, though label items already edited by SyncLabels keep their changes. A null media
        /// does nothing. doUnlock only clears the Hidden flag. When manager is null, the
        /// CustomMetadata field is cleared instead of being fetched remotely.
        /// </summary>
        public virtual void EditMediaItem(Item item, MediaObject media, bool doUnlock,MediaManager manager)
        {
            try
            {
                if (media != null)
                {
                    item.Editing.BeginEdit();
                    item.Name = ItemUtil.ProposeValidItemName(media.Name);
                    if (doUnlock)
                    {
                        item.Appearance.Hidden = false;
                    }
                    item[Templates.MediaElement.PreviewImageUrl] = media.PreviewImageUrl;
                    item[Templates.MediaElement.Embed] = media.EmbedCode ?? string.Empty;
                    item[Templates.MediaElement.Name] = media.Name ?? string.Empty;
                    item[Templates.MediaElement.Description] = media.Description ?? string.Empty;
                    item[Templates.Video.OriginalFileName] = media.OriginalFileName ?? string.Empty;
                    item[Templates.MediaElement.Status] = media.Status.ToString();
                    item[Templates.MediaElement.Duration] = media.Duration.ToString();
                    item[Templates.MediaElement.PreviewImageUrl] = media.PreviewImageUrl ?? string.Empty;
                    item[Templates.MediaElement.CreatedAt] = media.CreatedAt.ToString();
                    // SyncLabels reads the field's current value before this assignment replaces
                    // it, and it edits the label items themselves in separate edits. On failure it
                    // returns an empty string, which clears the field.
                    item[Templates.MediaElement.LabelsList] = this.SyncLabels(media, item);
                    item[Templates.MediaElement.UpdatedAt] = media.UpdatedAt.ToString();
                    item[Templates.MediaElement.CustomMetadata] = manager != null? SyncMetadata(manager,media.EmbedCode) : string.Empty;
                    // Exact type comparison, so a subclass of Channel does not get its video list
                    // synced.
                    if (media.GetType() == typeof(Channel))
                    {
                        Channel channel = media as Channel;
                        if (channel != null)
                        {
                            item[Templates.Channel.VideoList] = SyncChannelVideoList(item,channel.VideoList);
                        }
                    }
                    item.Editing.EndEdit();
                }
            }
            catch (Exception e)
            {
                item.Editing.CancelEdit();
                Log.Info("EditMediaItem failed: " + e.Message, new object());
            }
        }
        /// <summary>
        /// Reconciles label membership in both directions and returns the new LabelsList value.
        /// media.Labels holds label embed codes. Each is resolved to a label item under the
        /// account, and its ID is struck from the old list, so whatever remains is a dropped label.
        /// The media ID is appended to that label's AssetsList, and to its Label-template
        /// ancestors, when missing. Dropped labels then lose the media ID. Returns the IDs joined
        /// by '|', or an empty string on any exception.
        /// </summary>
        protected virtual string SyncLabels(MediaObject media ,Item mediaItem)
        {
            try
            {
                List<string> embeds = media.Labels;
                Item root = AccountHelper.GetAccountItem(mediaItem);
                StringBuilder strIDs = new StringBuilder();
                // Pipes are removed so the remaining IDs run together as "{A}{B}" and each matched
                // ID can be cut out by a plain Replace.
                string labelsIdList = mediaItem[Templates.MediaElement.LabelsList].Replace("|", string.Empty);
                foreach (string embed in embeds)
                {
                    Item item = ItemHelper.GetItemByEmbedCode(root, embed, ContentType.Label);
                    if (item != null)
                    {
                        if (labelsIdList.Contains(item.ID.ToString()))
                        {
                            labelsIdList = labelsIdList.Replace(item.ID.ToString(), string.Empty);
                        }
                        string labelsList = item[Templates.Label.AssetsList];

                        if (!labelsList.Contains(mediaItem.ID.ToString()))
                        {
                            item.Editing.BeginEdit();
                            // Appends without doubling separators: "{A}|{B}" becomes "{A}{B}",
                            // then "{A}{B}{M}", then "{A}|{B}|{M}"; an empty list simply becomes
                            // "{M}".
                            item[Templates.Label.AssetsList] = (labelsList.Replace("}|{", "}{") + mediaItem.ID).Replace("}{", "}|{");
                            item.Editing.EndEdit();
                            var ancestors = item.Axes.GetAncestors().Where(l => l.TemplateID == Templates.Label.TemplateID);
                            foreach (var ancestor in ancestors)
                            {
                                string ancestorAssets = ancestor[Templates.Label.AssetsList];
                                // Ancestors are updated only when their list lacks the media ID
                                // and their "ID" field value is not one of the media's label embed
                                // codes.
                                if (!ancestorAssets.Contains(mediaItem.ID.ToString()) && !embeds.Any(lab => lab == ancestor["ID"]))
                                {
                                    ancestor.Editing.BeginEdit();
                                    ancestor[Templates.Label.AssetsList] = (ancestorAssets.Replace("}|{", "}{") + mediaItem.ID).Replace("}{", "}|{");
                                    ancestor.Editing.EndEdit();
                                }
                            }
                        }
                        strIDs.Append(item.ID);
                    }
                }
                // Item IDs format as brace-wrapped GUIDs, so "{A}{B}" becomes "{A}|{B}".
                string result = strIDs.ToString().Replace("}{", "}|{");

                labelsIdList = labelsIdList.Replace("}{", "}|{");
                string[] deletedLabelsList = labelsIdList.Split('|');
                if (deletedLabelsList.Any())
                {
                    foreach (string labelId in deletedLabelsList)
                    {
                        Item item = Database.Master.GetItem(labelId);
                        if (item != null)
                        {
                            item.Editing.BeginEdit();
                            // Strips pipes, cuts out the media ID and restores pipes:
                            // "{A}|{M}|{B}" becomes "{A}{B}" and then "{A}|{B}".
                            item[Templates.Label.AssetsList] = item[Templates.Label.AssetsList].Replace("|", string.Empty).Replace(mediaItem.ID.ToString(), string.Empty).Replace("}{", "}|{");
                            item.Editing.EndEdit();

                            var ancestors = item.Axes.GetAncestors().Where(l => l.TemplateID == Templates.Label.TemplateID);
                            foreach (var ancestor in ancestors)
                            {
                                // A parent label keeps the media ID while it, or any label below
                                // it, is still among the media's current labels.
                                if (!result.Contains(ancestor.ID.ToString()))
                                {
                                    if (!ancestor.Axes.GetDescendants().Any(child => result.Contains(child.ID.ToString())))
                                    {
                                        ancestor.Editing.BeginEdit();
                                        ancestor[Templates.Label.AssetsList] =  ancestor[Templates.Label.AssetsList].Replace("|", string.Empty).Replace(mediaItem.ID.ToString(), string.Empty).Replace("}{", "}|{");
                                        ancestor.Editing.EndEdit();
                                    }
                                }
                            }
                        }
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                Log.Info("Sync labels List failed : " + e.Message, new object());
                return string.Empty;
            }
        }
        /// <summary>
        /// Fetches the media's metadata from the remote service and serializes it as
        /// "{key},{value}" entries joined by '|'. For example, genre=drama and lang=en give
        /// "{genre},{drama}|{lang},{en}". An empty embed code returns an empty string without a
        /// remote call.
        /// </summary>
        protected virtual string SyncMetadata(MediaManager manager,string embed )
        {
            if (string.IsNullOrEmpty(embed))        {
              return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            Dictionary<string, string> metadata = manager.GetMetadata(embed);
            int count = 0;
            foreach (KeyValuePair<string, string> keyValuePair in metadata)
            {
                if (count != 0)
                {
                    builder.Append("|");
                }
                builder.Append("{");
                builder.Append(keyValuePair.Key);
                builder.Append("},");
                builder.Append("{");
                builder.Append(keyValuePair.Value);
                builder.Append("}");
                count++;
            }
            return builder.ToString();
        }

        /// <summary>
        /// Builds the channel's VideoList from the remote embed-code list as "ID,{embed}" entries
        /// joined by '|'. The list is walked from last to first, so remote [e1, e2] produces the e2
        /// entry first. An existing entry whose text contains the embed code is reused as is.
        /// Otherwise the video item is looked up under the account root by its Embed field, and
        /// embed codes with no item are left out. On any exception the current field value is
        /// returned unchanged.
        /// </summary>
        protected virtual string SyncChannelVideoList(Item channel,List<string> videoList)
        {
            try
            {
                Item accountItem = AccountHelper.GetRootItem(channel);
                List<string> itemVideosList = new List<string>();
                string existsVideoList = channel[Templates.Channel.VideoList];

                if (!string.IsNullOrEmpty(existsVideoList))
                {
                    itemVideosList = existsVideoList.Split('|').ToList();
                }
                StringBuilder builder = new StringBuilder();
                int c = videoList.Count;
                for (int i = c-1; i >=0; i--)
                {
                    string embed = videoList[i];
                    string existingEntry = itemVideosList.FirstOrDefault(entry => entry.Contains(embed));
                    if (existingEntry == null)
                    {
                        Item video = ItemHelper.GetItemByEmbedCodeInMediaContent(accountItem,embed,Templates.MediaElement.Embed);
                        if (video != null)
                        {
                            // Item IDs carry braces, giving "{G},{e}", so consecutive entries meet
                            // as "}{" and are split by the Replace below.
                            builder.Append(video.ID).Append(",{").Append(embed).Append("}");
                        }
                    }
                    else
                    {
                        builder.Append(existingEntry); }
                }
                existsVideoList = builder.ToString();
                existsVideoList = existsVideoList.Replace("}{", "}|{");
                return existsVideoList;
            }
            catch (Exception e)
            {
                Log.Info("Sync video List failed : " + e.Message, new object());
                return channel[Templates.Channel.VideoList];
            }
        }
        /// <summary>
        /// Creates a remote channel named after the item with an empty description. It writes the
        /// returned MediaObject back into the item, leaving the Hidden flag untouched and clearing
        /// metadata since no manager is passed. Returns the embed code, or an empty string when
        /// channel is null or the service returns nothing.
        /// </summary>
        public virtual string Create(Item channel)
        {
            MediaManager manager = this.GetMediaManager(channel);
            if (channel != null)
            {
                Log.Info(string.Format(" CreateChannel item {0}  ", channel.Name), this);
                Channel mediaObject = manager.CreateChannel(channel.Name, string.Empty);
                if (mediaObject != null)
                {
                    Log.Info(string.Format(" CreateChannel finished item {0}  m.Selected {1}", channel.Name, mediaObject.EmbedCode), this);
                    this.EditMediaItem(channel, mediaObject, false, null);
                    return mediaObject.EmbedCode;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Pushes the item's state to the remote service in this order: for channels the video
        /// list, then name, description and status through Modify, then metadata, player (only when
        /// set) and labels. All these calls happen before Modify's result is checked, so a null
        /// result still leaves the remote updates in place; the exception is logged and false
        /// returned. On success the item is renamed from the remote name and its UpdatedAt stored.
        /// An item with no embed code returns true without any call.
        /// </summary>
        public virtual bool Edit(Item item)
        {
            try
            {
                MediaManager manager = this.GetMediaManager(item);
                string embed = item[Templates.MediaElement.Embed];
                if (!string.IsNullOrEmpty(embed))
                {
                    List<string> videolist = null;
                    if (item.TemplateID == Templates.Channel.TemplateID)
                    {
                        videolist = new List<string>();
                        string itemVideosList = item[Templates.Channel.VideoList];
                        if (!string.IsNullOrEmpty(itemVideosList))
                        {
                            // Stored entries look like "{G1},{e2}|{G2},{e1}". Stripping braces
                            // gives "G1,e2|G2,e1", and the part after each comma yields [e2, e1]
                            // in stored order.
                            itemVideosList = itemVideosList.Replace("{", string.Empty).Replace("}", string.Empty);
                            string[] videos = itemVideosList.Split('|');
                            foreach (string video in videos)
                            {
                                string[] parts = video.Split(',');
                                if (parts.Length > 1)
                                {
                                    string videoEmbed = parts[1];
                                    if (!string.IsNullOrEmpty(videoEmbed))
                                    {
                                        videolist.Add(videoEmbed);
                                    }
                                }
                            }
                        }
                    }

                    // videolist is non-null only for channel items, so only channels get their
                    // remote list replaced.
                    if (videolist != null) 
                    {
                        manager.SetList(embed, videolist);
                    }
                    MediaObject mediaObject = manager.Modify(embed, item[Templates.MediaElement.Name], item[Templates.MediaElement.Description], item[Templates.MediaElement.Status]);
                    manager.SetMetadata(embed, this.ConvertMetadataStringValueToDictionary(item[Templates.MediaElement.CustomMetadata]));
                    List<string> list = LabelManager.ConvertIDsStringToEmbedCodesList(item);
                    string player = item[Templates.MediaElement.Player];
                    if (!string.IsNullOrEmpty(player))
                    {
                        manager.SetPlayer(embed, item[Templates.MediaElement.Player]);
                    }
                    manager.ReAssignMultipleLabels(embed, list);
                    if (mediaObject == null)
                    {
                        throw new Exception("method 'Modify' returns MediaObject as null");
                    }
                    else
                    {
                        item.Editing.BeginEdit();
                        item.Name = ItemHelper.NameNormalization(mediaObject.Name);
                        item[Templates.MediaElement.UpdatedAt] = mediaObject.UpdatedAt.ToString();
                        item.Editing.EndEdit();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Info("ContentEditor failed. An Exception is: " + e.Message, this);
                return false;
            }
        }
        /// <summary>
        /// Deletes the remote media object by the item's embed code with security checks off; the
        /// Sitecore item itself is not touched here. Returns false after logging on any exception.
        /// </summary>
        public virtual bool Delete(Item item)
        {
            try
            {
                using (new Sitecore.SecurityModel.SecurityDisabler())
                {
                    MediaManager manager = this.GetMediaManager(item);
                    manager.Delete(item[Templates.MediaElement.Embed]);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Info("Deleting Media Object failed. An Exception: " + e.Message, this);
                return false;
            }
        }

        /// <summary>
        /// Removes the video's embed code from the remote list named by its parent item's embed
        /// code, so videoItem's parent is expected to be the channel.
        /// </summary>
        public virtual bool DeleteVideoUnderChannel(Item videoItem)
        {
            try
            {
                MediaManager manager = this.GetMediaManager(videoItem);
                manager.DeleteFromList(videoItem.Parent[Templates.MediaElement.Embed], videoItem[Templates.MediaElement.Embed]);
                return true;
            }
            catch (Exception e)
            {
                Log.Info("Deleting Media Object failed. An Exception: " + e.Message, this);
                return false;
            }
        }

        /// <summary>
        /// Builds a new MediaManager per call, authenticated with the API key and secret of the
        /// account item that AccountHelper finds for assetItem.
        /// </summary>
        protected virtual MediaManager GetMediaManager(Item assetItem)
        {
            Item item = AccountHelper.GetAccountItem(assetItem);
            return new MediaManager {Account = new Provider.Logic.Account(item[Templates.Account.ApiKey], item[Templates.Account.ApiSecret])};
        }
    }
}
