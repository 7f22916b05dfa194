namespace Sitecore.Ooyala.Manager.AccountManagers.MediaContent
{
    using System.Collections.Generic;

    using Sitecore.Data.Items;
    using Sitecore.Diagnostics;
    using Sitecore.Ooyala.Manager.Helpers;
    using Sitecore.Ooyala.Provider.Logic.MediaObjects;
    using Sitecore.Ooyala.Provider.Managers;
    using Sitecore.SecurityModel;

    /// <summary>
    /// ContentEditor is using to edit content data on Ooyala server from Sitecore server
    /// </summary>
    public class AssetEditor : ContentEditor
    {
        #region Fields

        /// <summary>
        /// The locker.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// The mediaManager.
        /// </summary>
        private MediaManager mediaManager;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="accountItem">The account definition item</param>
        public AssetEditor(Item accountItem)
        {
            // The MediaManager takes the account at construction time, so AccountItem must be
            // assigned before it.
            this.AccountItem = accountItem;
            this.mediaManager = new MediaManager { Account = this.Account };
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The method is using to create a content on a Ooyala server
        /// </summary>
        /// <param name="channel">
        /// The content item.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string Create(Item channel)
        {
            // Security is disabled so that the new channel's fields can be written from contexts
            // without write access.
            using (new SecurityDisabler())
            {
                if (channel != null)
                {
                    Log.Info(string.Format(" CreateChannel item {0}  ", channel.Name), this);
                    // The channel is created on the service with the item's name and an empty
                    // description.
                    var m = this.mediaManager.CreateChannel(channel.Name, string.Empty);
                    if (m != null)
                    {
                        Log.Info(string.Format(" CreateChannel finished item {0}  m.Selected {1}", channel.Name, m.EmbedCode), this);
                        // The returned channel data is written back into the item, so the item
                        // gets its embed code from the service.
                        ContentManagerHelper.EditMediaItem(channel, m, false, null);
                        return m.EmbedCode;
                    }
                }

                // An empty string means that no channel was created, either because the item was
                // null or because the service returned nothing.
                return string.Empty;
            }
        }

        /// <summary>
        /// The method is using to edit a content on a Ooyala server
        /// </summary>
        /// <param name="item">
        /// The selected item.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool Edit(Item item)
        {
            try
            {
                using (new SecurityDisabler())
                {
                    // Items without an embed code have no counterpart on the service, so nothing
                    // is sent and true is still returned.
                    var embedCode = item["embed"];
                    if (!string.IsNullOrEmpty(embedCode))
                    {
                        List<string> selectedIndexes = null;
                        // Only channel items send their video list, and a null selectedIndexes is
                        // what skips SetList for other item types.
                        if (item.Template.FullName == "Ooyala/Ooyala Channel")
                        {
                            selectedIndexes = new List<string>();
                            var videoList = item["VideoList"];
                            if (!string.IsNullOrEmpty(videoList))
                            {
                                // After the braces are removed, each row separated by | holds
                                // comma-separated parts with the video ID second; for example
                                // "{a},{b}|{c},{d}" yields "b" and "d".
                                videoList = videoList.Replace("{", string.Empty).Replace("}", string.Empty);
                                var rows = videoList.Split('|');
                                foreach (var row in rows)
                                {
                                    var record = row.Split(',');
                                    if (record.Length > 1)
                                    {
                                        var videoId = row.Split(',')[1];
                                        if (!string.IsNullOrEmpty(videoId))
                                        {
                                            selectedIndexes.Add(videoId);
                                        }
                                    }
                                }
                            }
                        }

                        MediaObject m;
                        // The static lock keeps the service calls for one asset in sequence and
                        // stops AssetEditor instances from overlapping their updates.
                        lock (locker)
                        {
                            if (selectedIndexes != null)
                            {
                                // The channel list is set before Modify, so the object Modify
                                // returns already reflects the new list.
                                this.mediaManager.SetList(embedCode, selectedIndexes);
                            }

                            m = this.mediaManager.Modify(embedCode, item["name"], item["description"], item["status"]);
                            this.mediaManager.SetMetadata(embedCode, ContentManagerHelper.ConvertMetadataStringValueToDictionary(Enums.StringToDictionaryConvertorType.Metadata, item["Custom Metadata"]));

                            var labels = LabelsManagerHelper.ConvertIDsStringToEmbedCodesList(item);

                            var player = item["Player"];
                            if (!string.IsNullOrEmpty(player))
                            {
                                this.mediaManager.SetPlayer(embedCode, item["Player"]);
                            }

                            this.mediaManager.ReAssignMultipleLabels(embedCode, labels);
                        }

                        // A null from Modify is thrown so that it lands in the catch and the
                        // method returns false, after the other service calls have already been
                        // made.
                        if (m == null)
                        {
                            throw new System.Exception("method 'Modify' returns MediaObject as null");
                        }

                        item.Editing.BeginEdit();
                        // The item is renamed to the normalised name that the service returns, and
                        // UpdatedAt is stored so the next sync can compare it.
                        item.Name = ItemHelper.NameNormalization(m.Name);
                        item["UpdatedAt"] = m.UpdatedAt.ToString();
                        item.Editing.EndEdit();
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                Log.Info("ContentEditor failed. An Exception is: " + ex.Message, this);
                return false;
            }
        }

        /// <summary>
        /// The method is using to delete a content on a Ooyala server
        /// </summary>
        /// <param name="item">
        /// The selected item.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool Delete(Item item)
        {
            try
            {
                using (new SecurityDisabler())
                {
                    // The item's embed code is passed as it is, without an emptiness check; any
                    // failure shows up as a false return.
                    this.mediaManager.Delete(item["embed"]);
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                Log.Info("Deleting Media Object failed. An Exception: " + ex.Message, this);
                return false;
            }
        }

        /// <summary>
        /// The method is using to delete a content on a Ooyala server from the channel list
        /// </summary>
        /// <param name="videoItem">
        /// The video item.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool DeleteVideoUnderChannel(Item videoItem)
        {
            try
            {
                // The video is removed only from the parent channel's list on the service; the
                // video itself is kept.
                this.mediaManager.DeleteFromList(videoItem.Parent["Embed"], videoItem["Embed"]);
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Info("Deleting Media Object failed. An Exception: " + ex.Message, this);
                return false;
            }
        }

        #endregion
    }
}
