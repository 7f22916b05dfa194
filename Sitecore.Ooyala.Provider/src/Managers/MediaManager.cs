using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;
using Sitecore.Ooyala.Provider.Logic;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;

namespace Sitecore.Ooyala.Provider.Managers
{
    /// <summary>
    /// Works on the account's assets (videos and channels), labels, metadata, channel lineups,
    /// players of assets, preview images and uploads; every call builds a fresh signed request with
    /// the current Account, so Account must be set before any method is used.
    /// </summary>
    public class MediaManager
    {
        /// <summary>
        /// Maximum items requested per page; sent as the "limit" query parameter.
        /// </summary>
        private const string PageSize = "500";

        /// <summary>
        /// An upload is sent in pieces of this many bytes, and its progress is reported after each.
        /// </summary>
        private const int ChunkSize = 1024 * 1024;

        /// <summary>
        /// Embed codes of the uploads that are running; cancelling one removes it, and its upload
        /// stops before the next piece.
        /// </summary>
        private readonly List<string> uploads = new List<string>();

        public delegate void UploadChangedEventHandler(object sender, UploadChangedEventArgs e);

        public delegate void UploadCompletedEventHandler(object sender, UploadCompletedEventArgs e);

        /// <summary>
        /// Raised on the upload's own thread after each piece.
        /// </summary>
        public event UploadChangedEventHandler UploadProgressChanged;

        public event UploadCompletedEventHandler UploadCompleted;

        public event UploadCompletedEventHandler UploadFailed;

        /// <summary>
        /// The account whose objects the calls work on.
        /// </summary>
        public Account Account { get; set; }

        #region Assets
        /// <summary>
        /// All videos and channels of the account, with their labels, page by page.
        /// </summary>
        public MediaList GetAllMedia()
        {
            var list = new MediaList();
            foreach (var item in GetAllPages(Settings.AssetsPath, "labels"))
            {
                var media = ParseToMediaObject(item);
                if (media != null)
                {
                    list.Add(media);
                }
            }
            return list;
        }

        /// <summary>
        /// Builds a Video or a Channel from an asset; a channel also gets its lineup from the
        /// service. Other asset types give null.
        /// </summary>
        public MediaObject ParseToMediaObject(JToken item)
        {
            switch ((string)item["asset_type"])
            {
                case "video":
                    return MediaObject.Parse<Video>(item);
                case "channel":
                    var channel = MediaObject.Parse<Channel>(item);
                    var lineup = JArray.Parse(Send(RequestManager.MethodType.GET, AssetPath(channel.EmbedCode, "lineup"), null));
                    channel.VideoList.AddRange(lineup.Select(embed => (string)embed));
                    return channel;
            }
            return null;
        }

        public Channel CreateChannel(string name, string description)
        {
            var body = new JObject { { "name", name }, { "description", description }, { "asset_type", "channel" } };
            return (Channel)ParseToMediaObject(JObject.Parse(Send(RequestManager.MethodType.POST, Settings.AssetsPath, body.ToString())));
        }

        /// <summary>
        /// Sets name, description and status (one of the StatusType names) and returns the asset as
        /// the service now holds it.
        /// </summary>
        public MediaObject Modify(string embedCode, string name, string description, string status)
        {
            var body = new JObject { { "name", name }, { "description", description }, { "status", status } };
            return ParseToMediaObject(JObject.Parse(Send(RequestManager.MethodType.PATCH, AssetPath(embedCode), body.ToString())));
        }

        public void Delete(string embedCode)
        {
            Send(RequestManager.MethodType.DELETE, AssetPath(embedCode), null);
        }

        /// <summary>
        /// Replaces the channel's lineup with the given videos, in that order.
        /// </summary>
        public void SetList(string channelEmbedCode, List<string> videoEmbedCodes)
        {
            Send(RequestManager.MethodType.PUT, AssetPath(channelEmbedCode, "lineup"), new JArray(videoEmbedCodes).ToString());
        }

        public void DeleteFromList(string channelEmbedCode, string videoEmbedCode)
        {
            Send(RequestManager.MethodType.DELETE, AssetPath(channelEmbedCode, "lineup/" + videoEmbedCode), null);
        }

        public Dictionary<string, string> GetMetadata(string embedCode)
        {
            var metadata = JObject.Parse(Send(RequestManager.MethodType.GET, AssetPath(embedCode, "metadata"), null));
            return metadata.Properties().ToDictionary(property => property.Name, property => (string)property.Value);
        }

        /// <summary>
        /// Replaces all custom metadata of the asset; keys left out are removed.
        /// </summary>
        public void SetMetadata(string embedCode, Dictionary<string, string> metadata)
        {
            Send(RequestManager.MethodType.PUT, AssetPath(embedCode, "metadata"), JObject.FromObject(metadata).ToString());
        }

        /// <summary>
        /// ID of the player that plays the asset.
        /// </summary>
        public string GetPlayerID(string embedCode)
        {
            return (string)JObject.Parse(Send(RequestManager.MethodType.GET, AssetPath(embedCode, "player"), null))["id"];
        }

        public void SetPlayer(string embedCode, string playerId)
        {
            Send(RequestManager.MethodType.PUT, AssetPath(embedCode, "player/" + playerId), string.Empty);
        }

        /// <summary>
        /// Replaces the asset's labels with the labels of the given IDs.
        /// </summary>
        public void ReAssignMultipleLabels(string embedCode, List<string> labelIds)
        {
            Send(RequestManager.MethodType.PUT, AssetPath(embedCode, "labels"), new JArray(labelIds).ToString());
        }
        #endregion

        #region Labels
        /// <summary>
        /// All labels of the account as a tree: each label sits in its parent's Children, and labels
        /// without a parent at the top.
        /// </summary>
        public LabelsTree GetAllLabels()
        {
            var labels = GetAllPages(Settings.LabelsPath, null).Select(label => Label.Parse((JObject)label)).ToList();
            var tree = new LabelsTree();
            foreach (var label in labels)
            {
                var parent = labels.FirstOrDefault(l => l.ID == label.ParentId);
                (parent == null ? tree : parent.Children).Add(label);
            }
            return tree;
        }

        public Label CreateLabel(string name)
        {
            return CreateLabel(name, null);
        }

        /// <summary>
        /// Creates the label under the label of the given ID, or at the top when it is null.
        /// </summary>
        public Label CreateLabel(string name, string parentId)
        {
            var body = new JObject { { "name", name } };
            if (parentId != null)
            {
                body.Add("parent_id", parentId);
            }
            return Label.Parse(Send(RequestManager.MethodType.POST, Settings.LabelsPath, body.ToString()));
        }

        public Label ModifyLabel(string id, string name)
        {
            return Label.Parse(Send(RequestManager.MethodType.PATCH, Settings.LabelsPath + "/" + id, new JObject { { "name", name } }.ToString()));
        }

        /// <summary>
        /// Moves the label under the label of the given ID, or to the top when it is null.
        /// </summary>
        public Label MoveLabel(string id, string parentId)
        {
            return Label.Parse(Send(RequestManager.MethodType.PATCH, Settings.LabelsPath + "/" + id, new JObject { { "parent_id", parentId } }.ToString()));
        }

        public void DeleteLabel(string id)
        {
            Send(RequestManager.MethodType.DELETE, Settings.LabelsPath + "/" + id, null);
        }
        #endregion

        #region Preview images
        /// <summary>
        /// The images that the service took from the video while transcoding it, with their times.
        /// </summary>
        public List<TranscodingPreviewImage> GetTranscodingPreviewImages(string embedCode)
        {
            return TranscodingPreviewImage.Parse(Send(RequestManager.MethodType.GET, AssetPath(embedCode, "generated_preview_images"), null));
        }

        /// <summary>
        /// Makes the image of the given type and time the asset's preview image.
        /// </summary>
        public PrimaryPreviewImage SelectPrimaryPreviewImage(string embedCode, PrimaryPreviewImage.ImageType type, int time)
        {
            var body = new JObject { { "type", type.ToString() }, { "time", time } };
            return PrimaryPreviewImage.Parse(Send(RequestManager.MethodType.PUT, AssetPath(embedCode, "primary_preview_image"), body.ToString()));
        }
        #endregion

        #region Upload
        /// <summary>
        /// Reads the file, creates the video and starts sending it on a thread of its own; returns
        /// the new video at once. UploadProgressChanged, then UploadCompleted or UploadFailed, follow
        /// with its embed code.
        /// </summary>
        public Video BeginUploadVideo(string name, string description, string fileName, Stream stream)
        {
            var data = new byte[stream.Length];
            for (int read = 0; read < data.Length; )
            {
                read += stream.Read(data, read, data.Length - read);
            }
            var body = new JObject
            {
                { "name", name }, { "description", description }, { "file_name", fileName },
                { "file_size", data.Length }, { "chunk_size", ChunkSize }, { "asset_type", "video" }
            };
            var video = (Video)ParseToMediaObject(JObject.Parse(Send(RequestManager.MethodType.POST, Settings.AssetsPath, body.ToString())));
            var urls = JArray.Parse(Send(RequestManager.MethodType.GET, AssetPath(video.EmbedCode, "uploading_urls"), null)).Select(url => (string)url).ToList();
            lock (uploads)
            {
                uploads.Add(video.EmbedCode);
            }
            new Thread(() => Upload(video.EmbedCode, data, urls)) { IsBackground = true }.Start();
            return video;
        }

        /// <summary>
        /// Stops the upload of the video before its next piece; the video itself stays.
        /// </summary>
        public void CancelUploadVideo(string embedCode)
        {
            lock (uploads)
            {
                uploads.Remove(embedCode);
            }
        }

        private void Upload(string embedCode, byte[] data, List<string> urls)
        {
            try
            {
                for (int i = 0; i < urls.Count; i++)
                {
                    lock (uploads)
                    {
                        if (!uploads.Contains(embedCode))
                        {
                            return;
                        }
                    }
                    // The piece goes as BodyStream, which RequestManager sends base64 encoded.
                    int offset = i * ChunkSize;
                    int length = Math.Min(ChunkSize, data.Length - offset);
                    var request = CreateRequest(RequestManager.MethodType.PUT, urls[i]);
                    request.BodyStream = new MemoryStream(data, offset, length);
                    request.GetResponse();
                    if (UploadProgressChanged != null)
                    {
                        UploadProgressChanged(this, new UploadChangedEventArgs(embedCode, (int)((offset + length) * 100L / data.Length)));
                    }
                }
                Send(RequestManager.MethodType.PUT, AssetPath(embedCode, "upload_status"), new JObject { { "status", "uploaded" } }.ToString());
                if (UploadCompleted != null)
                {
                    UploadCompleted(this, new UploadCompletedEventArgs(embedCode));
                }
            }
            catch (Exception e)
            {
                if (UploadFailed != null)
                {
                    UploadFailed(this, new UploadCompletedEventArgs(embedCode) { ExceptionMessage = e.Message });
                }
            }
            finally
            {
                CancelUploadVideo(embedCode);
            }
        }
        #endregion

        private static string AssetPath(string embedCode, string part = null)
        {
            return Settings.AssetsPath + "/" + embedCode + (part == null ? string.Empty : "/" + part);
        }

        private RequestManager CreateRequest(RequestManager.MethodType method, string function)
        {
            return new RequestManager
            {
                Account = Account,
                BaseUrl = Settings.APIBaseUrl,
                Function = function,
                Method = method,
                Parameters = new SortedDictionary<string, string>()
            };
        }

        private string Send(RequestManager.MethodType method, string function, string body)
        {
            var request = CreateRequest(method, function);
            request.Body = body;
            return request.GetResponse();
        }

        /// <summary>
        /// Items of every page of a list; "next_page" is a URL whose "page_token" is sent back for
        /// the next page, until a page has none.
        /// </summary>
        private List<JToken> GetAllPages(string function, string include)
        {
            var items = new List<JToken>();
            string nextPage = null;
            do
            {
                var request = CreateRequest(RequestManager.MethodType.GET, function);
                if (include != null)
                {
                    request.Parameters.Add("include", include);
                }
                request.Parameters.Add("limit", PageSize);
                if (!string.IsNullOrEmpty(nextPage))
                {
                    request.Parameters.Add("page_token", HttpUtility.ParseQueryString(nextPage.Split('?')[1])["page_token"]);
                }
                var page = JObject.Parse(request.GetResponse());
                items.AddRange((JArray)page["items"]);
                nextPage = (string)page["next_page"];
            }
            while (!string.IsNullOrEmpty(nextPage));
            return items;
        }
    }
}
