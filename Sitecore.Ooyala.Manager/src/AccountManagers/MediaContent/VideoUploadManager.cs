/*
 * Uploads a video to an account's media manager and tracks each upload in one process-wide status
 * list keyed by the video item's GUID. RunCreateVideoForm asks the client page to open the upload
 * dialog. UploadVideo then reads the item from the master database, checks its status entry,
 * starts the upload, writes the result onto the item and records the embed code. Media manager
 * events update that same entry's progress, completion or failure. A cancel raised by the list
 * removes the remote upload and the item. A status entry must already exist for the item, or
 * UploadVideo returns null without uploading.
 */
using System;
using System.Web;
using System.IO;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.Manager.Constants;
using Sitecore.Ooyala.Manager;
using Sitecore.Diagnostics;
using SCManager = Sitecore.Ooyala.Manager;
using Sitecore.Ooyala.Provider.Logic;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Manager.Enums;
using Sitecore.Ooyala.Manager.AccountManagers.MediaContent.UploadVideo;

namespace Sitecore.Ooyala.Manager.AccountManagers.MediaContent
{
    public class VideoUploadManager
    {
        /// <summary>
        /// Static, so one list is shared by every instance and every account; it is created on
        /// first use by UploadVideoStatuses.
        /// </summary>
        static UploadVideoStatusList statuses;
        private Provider.Managers.MediaManager mediaManager;
        private Item accountItem;

        /// <summary>
        /// Each new instance adds its own three handlers to the account media manager's events and
        /// never removes them.
        /// </summary>
        public VideoUploadManager(Item accountItem)
        {
            SCManager.AccountManager accountManager = OoyalaManager.Instance.GetAccountManager(accountItem);
            mediaManager = accountManager.AccountMediaManager;
            this.accountItem = accountItem;

            mediaManager.UploadProgressChanged += new Provider.Managers.MediaManager.UploadChangedEventHandler(MediaManagerUploadProgressChanged);
            mediaManager.UploadCompleted += new Provider.Managers.MediaManager.UploadCompletedEventHandler(MediaManagerUploadCompleted);
            mediaManager.UploadFailed += new Provider.Managers.MediaManager.UploadCompletedEventHandler(MediaManagerUploadFailed);
        }

        public static UploadVideoStatusList UploadVideoStatuses
        {
            get 
            {
                if (statuses == null)
                {
                    statuses = new UploadVideoStatusList();

                    // The cancel handler is attached only when the list is first created, so it is
                    // attached once per list.
                    statuses.OnCancelStatus += new UploadVideoStatusList.CancelStatusHandler(OnCancelStatus);
                }

                return statuses;
            }
        }

        public bool RunCreateVideoForm(Item item, bool isFrontend)
        {
            try
            {
                // The command carries the account GUID, item ID and name, the configured maximum
                // file size, and a type flag, for example type=1 when isFrontend is true and
                // type=0 otherwise.
                Sitecore.Context.ClientPage.SendMessage(new object(), "ooyala:videoUpload(accId=" + accountItem.ID.Guid + ",videoId=" + item.ID + ",name=" + item.Name + ",maxFileSize=" + ConfigurationManager.GetMaxFileSize() + ",type=" + (isFrontend ? 1 : 0) + ")");
                return true;
            }
            catch (Exception ex)
            {
                Log.Info("RunCreateVideoForm failed " + ex.Message, this);
                // Failures are logged and rethrown, so the method returns true only when the
                // message was sent.
                throw;
            }
        }

        public Item UploadVideo(ID videoId, string name, string description, string fileName, Stream stream, out string embed)
        {
            try
            {
                // The security disabler lets the item be read and edited whatever the current
                // user's rights are.
                using (new Sitecore.SecurityModel.SecurityDisabler())
                {
                    Database database = Database.GetDatabase("master");

                    Item videoItem = database.GetItem(videoId);

                    UploadVideoStatus uploadStatus = UploadVideoStatuses.GetStatus(videoItem.ID.Guid);

                    // With no entry, or one already canceled, the method returns null and an empty
                    // embed without contacting the media manager.
                    if (uploadStatus == null || uploadStatus.IsCanceled)
                    {
                        embed = string.Empty;

                        return null;
                    }

                    Log.Info(" Upload Video is in proccess : BeginUploadVideo " + videoItem.Name, this);
                    Video result = mediaManager.BeginUploadVideo(name, description, fileName, stream);

                    Log.Info(string.Format(" Upload Video is in proccess: EditMediaItem (name={0}, embed={1})", videoItem.Name, result.EmbedCode), this);
                    // The result is written to the item before the cancel check, so the embed code
                    // is on the item; the progress handlers find items by that code.
                    ContentManagerHelper.EditMediaItem(videoItem, result, true, null);

                    // A cancel may arrive while the upload runs; the remote video is then canceled
                    // and the item is deleted through the account's content editor.
                    if (uploadStatus.IsCanceled)
                    {
                        SCManager.AccountManager accountManager = OoyalaManager.Instance.GetAccountManager(accountItem);
                        accountManager.AccountMediaManager.CancelUploadVideo(result.EmbedCode);
                        accountManager.AccountContentEditor.Delete(videoItem);

                        embed = string.Empty;

                        return null;
                    }

                    // The embed code is also stored on the status entry, which is how
                    // OnCancelStatus later knows a remote video exists.
                    embed = uploadStatus.Embed = result.EmbedCode;
                    Log.Info(" Upload Video is Complite:  ", this);
                    return videoItem;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, and execution falls through to return
                // null with an empty embed.
                Log.Info(" Upload Video Error:  " + ex.Message, this);
            }

            embed = string.Empty;

            return null;
        }

        /// <summary>
        /// Runs when the shared list reports a cancel. If the entry has an embed code, it cancels
        /// the remote upload using the item's embed field and deletes the item; errors there are
        /// only logged.
        /// </summary>
        static void OnCancelStatus(SCManager.AccountManagers.MediaContent.UploadVideo.UploadVideoStatus status, bool toDeleteItem)
        {
            try
            {
                var database = Database.GetDatabase("master");

                var uploadItem = database.GetItem(new ID(status.Id));

                if (uploadItem == null)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(status.Embed))
                {
                    var account = SCManager.Helpers.AccountHelper.GetAccountItem(uploadItem);

                    if (account == null)
                    {
                        return;
                    }

                    var manager =
                        OoyalaManager.Instance.GetAccountManager(account);

                    var embed = uploadItem["embed"];

                    if (!string.IsNullOrEmpty(embed))
                    {
                        try
                        {
                            manager.AccountMediaManager.CancelUploadVideo(embed);
                            manager.AccountContentEditor.Delete(uploadItem);
                        }
                        catch (Exception ex)
                        {
                            Log.Info("Canceling of upload video is failed. An exception is :" + ex.Message, new object());
                        }
                    }

                }

                // Status 100 is the value MediaManagerUploadCompleted sets, so the item of a
                // finished upload is kept even when toDeleteItem is true.
                if (toDeleteItem && status.Status < 100)
                {
                    uploadItem.Delete();
                }
            }
            catch (Exception ex)
            {
                Sitecore.Diagnostics.Log.Info("Canceling of upload video is failed. An exception is :" + ex.Message, new object());
            }
        }

        #region Progress watcher

        private void MediaManagerUploadCompleted(object sender, Provider.Managers.UploadCompletedEventArgs e)
        {
            // Each handler maps the event's embed code back to a video item under this account and
            // stops if the item, its embed field or its status entry is missing.
            var item = ItemHelper.GetItemByEmbedCode(accountItem, e.EmbedCode, ContentType.Video);
            if (item == null)
            {
                return;
            }

            var embed = item["embed"];
            if (string.IsNullOrEmpty(embed))
            {
                return;
            }

            var status = UploadVideoStatuses.GetStatus(item.ID.Guid);

            if (status == null)
            {
                return;
            }

            // Completion is recorded as 100, the value the cancel handler treats as finished.
            status.Status = 100;
        }

        private void MediaManagerUploadProgressChanged(object sender, Provider.Managers.UploadChangedEventArgs e)
        {
            var item = ItemHelper.GetItemByEmbedCode(accountItem, e.EmbedCode, ContentType.Video);
            if (item == null)
            {
                return;
            }

            var embed = item["embed"];
            if (string.IsNullOrEmpty(embed))
            {
                return;
            }

            var status = UploadVideoStatuses.GetStatus(item.ID.Guid);

            if (status == null)
            {
                return;
            }

            // The event's percentage is stored as is, so a value of 100 here also counts as
            // finished for the cancel handler.
            status.Status = e.ProgressPercentage;
        }

        private void MediaManagerUploadFailed(object sender, Provider.Managers.UploadCompletedEventArgs e)
        {
            var item = ItemHelper.GetItemByEmbedCode(accountItem, e.EmbedCode, ContentType.Video);
            if (item == null)
            {
                return;
            }

            var embed = item["embed"];
            if (string.IsNullOrEmpty(embed))
            {
                return;
            }

            var status = UploadVideoStatuses.GetStatus(item.ID.Guid);

            if (status == null)
            {
                return;
            }

            Log.Info("Upload failed. An Exception is: " + e.ExceptionMessage, this);

            // Only a flag is set on the entry; the failure message itself is just logged.
            status.IsFailed = true;
        }
        #endregion
    }
}
