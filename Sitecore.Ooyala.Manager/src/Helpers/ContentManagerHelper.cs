/*
 * Copies a media object's data into its Sitecore item and keeps the pipe-separated ID lists that
 * link media, labels and channels consistent. EditMediaItem is the entry point: inside one edit it
 * writes the plain fields and calls SyncLabels, SyncMetadata and, for channels,
 * SyncChannelVideoList, each of which returns the text stored in a field. SyncLabels also edits
 * the label items themselves, adding the media item's ID to the "Assets List" of each assigned
 * label and its label ancestors and removing it from labels the media no longer has. SyncMetadata
 * writes metadata as "{key},{value}" pairs joined by '|', and
 * ConvertMetadataStringValueToDictionary and GetMetadata read that format back.
 */
namespace Sitecore.Ooyala.Manager.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml.XPath;
    using Sitecore.Configuration;
    using Sitecore.Data;
    using Sitecore.Data.Items;
    using Sitecore.Diagnostics;
    using Sitecore.Ooyala.Manager.Enums;
    using Sitecore.Ooyala.Provider.Logic.MediaObjects;
    using Sitecore.Ooyala.Provider.Managers;
    using Sitecore.Xml.XPath;
    public class ContentManagerHelper : ItemHelper
    {
        #region Static Methods
        /// <summary>
        /// Update Media Object Item corellates with 
        /// defined MediaObject 
        /// </summary>
        /// <param name="item">Sitecore item</param>
        /// <param name="media">Cms Media object</param>
        /// <param name="doUnlock">Unlock current item flag</param>
        /// <param name="manager">media object manager</param>
        public static void EditMediaItem(Item item, MediaObject media, bool doUnlock, MediaManager manager)
        {
            try
            {
                if (media != null)
                {
                    // Nothing is written when media is null; the whole update happens in one edit,
                    // which the catch cancels on failure.
                    item.Editing.BeginEdit();
                    item.Name = NameNormalization(media.Name);
                    // Clears the hidden flag that CreateItem sets on new video items.
                    if (doUnlock)
                    {
                        item.Appearance.Hidden = false;
                    }

                    item["Preview Image Url"] = media.PreviewImageUrl;
                    item["Embed"] = media.EmbedCode ?? string.Empty;

                    item["Name"] = media.Name ?? string.Empty;
                    item["Description"] = media.Description ?? string.Empty;
                    item["OriginalFileName"] = media.OriginalFileName ?? string.Empty;
                    item["Status"] = media.Status.ToString();
                    item["Duration"] = media.Duration.ToString();
                    item["ClosedCaptionsUrl"] = media.ClosedCaptionsUrl ?? string.Empty;
                    item["PreviewImageUrl"] = media.PreviewImageUrl ?? string.Empty;
                    item["CreatedAt"] = media.CreatedAt.ToString();
                    // The right side runs first, so SyncLabels still reads the item's previous
                    // "Labels List" to work out which labels were dropped.
                    item["Labels List"] = SyncLabels(media, item);
                    item["UpdatedAt"] = media.UpdatedAt.ToString();
                    // Without a manager the custom metadata field is cleared.
                    item["Custom Metadata"] = manager != null ? SyncMetadata(manager, media.EmbedCode) : string.Empty;

                    // An exact type match: a subclass of Channel would not get its VideoList
                    // synced.
                    if (media.GetType() == typeof(Channel))
                    {
                        var channel = media as Channel;
                        if (channel != null)
                        {
                            item["VideoList"] = SyncChannelVideoList(item, channel.VideoList);
                        }
                    }

                    item.Editing.EndEdit();
                }
            }
            catch (Exception ex)
            {
                // On any failure the pending field changes are discarded and the message is logged
                // at Info level; nothing is rethrown.
                item.Editing.CancelEdit();
                Log.Info("EditMediaItem failed: " + ex.Message, new object());
            }
        }

        /// <summary>
        /// Unset and set unlocked sitecore items
        /// </summary>
        /// <param name="media">cms object</param>
        /// <param name="mediaItem">Item that was unlocked</param>
        /// <returns>item layer representative of label list</returns>
        public static string SyncLabels(MediaObject media, Item mediaItem)
        {
            try
            {
                // Entries of media.Labels are matched against the "ID" field of items under the
                // account's Labels List root.
                List<string> labels = media.Labels;
                Item accountItem = GetAccountItem(mediaItem);
                StringBuilder sb = new StringBuilder();
                // Pipes are stripped so the old value is a run of braced IDs; each label still
                // assigned is removed from it below, leaving only the IDs of dropped labels.
                var currentLabels = mediaItem["Labels List"].Replace("|", string.Empty);
                foreach (string labelEmbed in labels)
                {
                    Item label = GetItemByEmbedCode(accountItem, labelEmbed, ContentType.Label);
                    if (label != null)
                    {
                        if (currentLabels.Contains(label.ID.ToString()))
                        {
                            currentLabels = currentLabels.Replace(label.ID.ToString(), string.Empty);
                        }

                        var labelAssets = label["Assets List"];
                        if (!labelAssets.Contains(mediaItem.ID.ToString()))
                        {
                            label.Editing.BeginEdit();
                            // Pipes are removed, the braced media ID appended, then pipes put back
                            // between every "}{", e.g. "{A}|{B}" becomes "{A}{B}{M}" and then
                            // "{A}|{B}|{M}".
                            label["Assets List"] = (labelAssets.Replace("}|{", "}{") + mediaItem.ID).Replace("}{", "}|{");
                            label.Editing.EndEdit();

                            // Label-template ancestors also get the media ID, except an ancestor
                            // whose "ID" is itself one of the media's labels, which is handled by
                            // its own pass through the loop.
                            var ancestors = label.Axes.GetAncestors().Where(l => l.Template.FullName == "Ooyala/Ooyala Label");
                            foreach (var ancestor in ancestors)
                            {
                                var ancestorAssets = ancestor["Assets List"];
                                var containItemId = ancestorAssets.Contains(mediaItem.ID.ToString());
                                if (!containItemId && !labels.Any(lab => lab == ancestor["ID"]))
                                {
                                    ancestor.Editing.BeginEdit();
                                    ancestor["Assets List"] = (ancestorAssets.Replace("}|{", "}{") + mediaItem.ID).Replace("}{", "}|{");
                                    ancestor.Editing.EndEdit();
                                }
                            }
                        }

                        // Collected without separators; pipes are added after the loop.
                        sb.Append(label.ID);
                    }
                }

                var labelResult = sb.ToString().Replace("}{", "}|{");
                currentLabels = currentLabels.Replace("}{", "}|{");
                // Split always yields at least one element, so the Count check below always
                // passes.
                var currentLabelCollection = currentLabels.Split('|');

                if (currentLabelCollection.Count() > 0)
                {
                    Database database = OoyalaManager.Instance.MasterDatabase;
                    foreach (string label in currentLabelCollection)
                    {
                        Item droppedLabel = database.GetItem(label);
                        if (droppedLabel != null)
                        {
                            droppedLabel.Editing.BeginEdit();
                            // Removes the media ID from a dropped label by the same
                            // strip-replace-rejoin steps used when adding it.
                            droppedLabel["Assets List"] = droppedLabel["Assets List"].Replace("|", string.Empty).Replace(mediaItem.ID.ToString(), string.Empty).Replace("}{", "}|{");
                            droppedLabel.Editing.EndEdit();

                            var ancestors = droppedLabel.Axes.GetAncestors().Where(l => l.Template.FullName == "Ooyala/Ooyala Label");
                            foreach (Item ancestor in ancestors)
                            {
                                // An ancestor keeps the media ID while it, or any of its
                                // descendants, is still among the media's labels.
                                if (!labelResult.Contains(ancestor.ID.ToString()))
                                {
                                    var descendants = ancestor.Axes.GetDescendants();
                                    if (!descendants.Any(child => labelResult.Contains(child.ID.ToString())))
                                    {
                                        ancestor.Editing.BeginEdit();
                                        ancestor["Assets List"] = ancestor["Assets List"].Replace("|", string.Empty).Replace(mediaItem.ID.ToString(), string.Empty).Replace("}{", "}|{");
                                        ancestor.Editing.EndEdit();
                                    }
                                }
                            }
                        }
                    }
                }

                return labelResult;
            }
            catch (Exception ex)
            {
                // On failure the labels field is written as empty, while label items already
                // edited stay edited.
                Log.Info("Sync labels List failed : " + ex.Message, new object());
                return string.Empty;
            }
        }

        /// <summary>
        /// Write new meta data to media object item
        /// </summary>
        /// <param name="manager">meida manager</param>
        /// <param name="embed">embed code</param>
        /// <returns>string</returns>
        public static string SyncMetadata(MediaManager manager, string embed)
        {
            // No embed code yields an empty string without calling the manager.
            if (string.IsNullOrEmpty(embed))
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            Dictionary<string, string> metadata = manager.GetMetadata(embed);
            int count = 0;
            foreach (KeyValuePair<string, string> method in metadata)
            {
                if (count != 0)
                {
                    sb.Append("|");
                }

                // Each pair is written as "{key},{value}", e.g. {tag: news, genre: sport} gives
                // "{tag},{news}|{genre},{sport}".
                sb.Append("{");
                sb.Append(method.Key);
                sb.Append("},");
                sb.Append("{");
                sb.Append(method.Value);
                sb.Append("}");
                count++;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Sync video list field value between account and cms
        /// </summary>
        /// <param name="channel">item</param>
        /// <param name="videoList">cms embed list</param>
        /// <returns>layer representative of embed</returns>
        public static string SyncChannelVideoList(Item channel, List<string> videoList)
        {
            try
            {
                Item accountItem = GetRootItem(channel);
                List<string> currentList = new List<string>();
                var listField = channel["VideoList"];
                if (!string.IsNullOrEmpty(listField))
                {
                    // Existing entries have the form "{itemID},{embed}", as built below.
                    currentList = listField.Split('|').ToList();
                }

                var sb = new StringBuilder();
                int last = videoList.Count;
                // Walks the list from the end, so the stored order is the reverse of videoList.
                for (int i = last - 1; i >= 0; i--)
                {
                    string embed = videoList[i];
                    // An existing entry is reused when it contains the embed code as a substring,
                    // keeping its stored item ID without a new lookup.
                    var existingEntry = currentList.Where((entry) => entry.Contains(embed)).FirstOrDefault();
                    if (existingEntry == null)
                    {
                        var item = GetItemByEmbedCodeInMediaContent(accountItem, embed, "embed");
                        if (item != null)
                        {
                            // Embed codes with no matching item under the root are left out of the
                            // result.
                            sb.Append(item.ID).Append(",{").Append(embed).Append("}");
                        }
                    }
                    else
                    {
                        sb.Append(existingEntry);
                    }
                }

                listField = sb.ToString();
                // Entries are appended without separators; this puts '|' between them, e.g.
                // "{id1},{e1}{id2},{e2}" becomes "{id1},{e1}|{id2},{e2}".
                listField = listField.Replace("}{", "}|{");
                return listField;
            }
            catch (Exception ex)
            {
                Log.Info("Sync video List failed : " + ex.Message, new object());
                // On failure the field's current value is returned, so EditMediaItem writes it
                // back unchanged.
                return channel["VideoList"];
            }
        }

        /// <summary>
        /// Convert metadata few concated {} layer string (like {tag}, {new tag},{title},{category},{title},{some title} ) to dictionary
        /// </summary>
        /// <param name="type">StringToDictionaryConvertorType enum</param>
        /// <param name="value">string</param>
        /// <returns>Dictionary of key values</returns>
        public static Dictionary<string, string> ConvertMetadataStringValueToDictionary(StringToDictionaryConvertorType type, string value)
        {
            var convertedMetadata = new Dictionary<string, string>();
            // Splits on each of the characters '}', '|' and '{'; "{a},{b}|{c},{d}" gives "", "a",
            // ",", "b", "", "", "c", ",", "d", "".
            string[] tokens = value.Split("}|{".ToCharArray());
            int totalStrings = tokens.Count();
            // Each pair takes five tokens, so the key sits at i+1 and the value at i+3; in the
            // example i=0 gives a=b and i=5 gives c=d, which holds only while keys and values
            // contain none of the three split characters.
            for (int i = 0; i < totalStrings; i += 5)
            {
                if (totalStrings > i + 3)
                {
                    var meta = tokens[i + 1];
                    var metaData = tokens[i + 3];

                    // Blank keys and empty values are skipped, and only the first value for a
                    // repeated key is kept.
                    if (!string.IsNullOrEmpty(meta) && !string.IsNullOrWhiteSpace(meta) && !convertedMetadata.Keys.Contains(meta) && !string.IsNullOrEmpty(metaData))
                    {
                        convertedMetadata.Add(tokens[i + 1], metaData);
                    }
                }
            }

            return convertedMetadata;
        }

        /// <summary>
        /// Get all medias metadata name and metadata value
        /// </summary>
        /// <param name="parentItem">folder item with template representetive of cms media objects</param>
        /// <returns>Dictionary of key values</returns>
        public static Dictionary<string, List<string>> GetMetadata(Item parentItem)
        {
            Dictionary<string, List<string>> currentMetadata = new Dictionary<string, List<string>>();
            // Items are always read from the master database, whatever database parentItem came
            // from.
            Database database = Database.GetDatabase("master");
            // Selects parentItem itself and every descendant whose template ID is either of the
            // two given IDs.
            string xpath = string.Format("descendant-or-self::item[@tid='{0}'] | descendant-or-self::item[@tid='{1}']", "{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}", "{C65C1931-8EA9-413A-A613-5FF7F4E669EB}");
            ItemNavigator selectedItemNavigator = Factory.CreateItemNavigator(parentItem);
            XPathNodeIterator metadataIterator = selectedItemNavigator.Select(xpath);

            while (metadataIterator.MoveNext())
            {
                if (metadataIterator.Current != null)
                {
                    // The navigator exposes each item's ID as the "id" attribute, which is used to
                    // load the full item.
                    string id = metadataIterator.Current.GetAttribute("id", string.Empty);
                    Item mediaItem = database.Items[id];
                    if (mediaItem != null)
                    {
                        var itemCustomMetadataValue = mediaItem["Custom Metadata"];
                        Dictionary<string, string> metadata = ConvertMetadataStringValueToDictionary(StringToDictionaryConvertorType.Metadata, itemCustomMetadataValue);

                        foreach (KeyValuePair<string, string> keyValuePair in metadata)
                        {
                            // Values are merged per key without duplicates, e.g. two items with
                            // {tag: news} and {tag: sport} give tag → [news, sport].
                            if (currentMetadata.ContainsKey(keyValuePair.Key))
                            {
                                List<string> values = currentMetadata[keyValuePair.Key];
                                if (!values.Contains(keyValuePair.Value))
                                {
                                    values.Add(keyValuePair.Value);
                                }
                            }
                            else
                            {
                                List<string> values = new List<string>();
                                values.Add(keyValuePair.Value);
                                currentMetadata.Add(keyValuePair.Key, values);
                            }
                        }
                    }
                }
            }

            return currentMetadata;
        }
        #endregion Static Methods
    }
}
