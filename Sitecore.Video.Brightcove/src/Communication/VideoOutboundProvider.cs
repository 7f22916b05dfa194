/*
 * Implements the Brightcove outbound provider in two styles. Write operations copy the call
 * arguments into a pipeline-specific args object, run a named Sitecore core pipeline, and read the
 * outcome back from fields the pipeline's processors set. Read operations resolve the account item
 * that owns the library item, take the read URL and read token from its API settings, and issue
 * GET requests through a new RequestHelper. Per-account API settings are parsed from the
 * brightcoveAccounts configuration variable and cached on the instance once at least one account
 * parses. Publisher-ID lookups go through that cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Diagnostics;
using Sitecore.Pipelines;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Communication.Outbound.Output;
using Log = Sitecore.Video.Brightcove.Diagnostics.Log;
using Sitecore.Video.Brightcove.Pipelines.Media.AddImage;
using Sitecore.Video.Brightcove.Pipelines.Media.CreatePlaylist;
using Sitecore.Video.Brightcove.Pipelines.Media.CreateVideo;
using Sitecore.Video.Brightcove.Pipelines.Media.DeletePlaylist;
using Sitecore.Video.Brightcove.Pipelines.Media.DeleteVideo;
using Sitecore.Video.Brightcove.Pipelines.Media.GetUploadStatus;
using Sitecore.Video.Brightcove.Pipelines.Media.UpdatePlaylist;
using Sitecore.Video.Brightcove.Pipelines.Media.UpdateVideo;

namespace Sitecore.Video.Brightcove.Communication
{
    public class VideoOutboundProvider : VideoOutboundProviderBase
    {
        /// <summary>
        /// Backing field for the lazily created RequestHelper property below.
        /// </summary>
        private RequestHelper _RequestHelper;
        /// <summary>
        /// Cache of parsed account settings. It stays null until a parse yields at least one
        /// account, so an empty or failed parse is attempted again on the next call.
        /// </summary>
        private HashSet<ApiAccountSettings> _ApiAccountSettings;
        
        /// <summary>
        /// Creates the helper on first access and reuses it for the lifetime of this provider
        /// instance; virtual so a derived provider can substitute its own helper.
        /// </summary>
        protected virtual RequestHelper RequestHelper
        {
            get
            {
                if (this._RequestHelper == null)
                {
                    this._RequestHelper = new RequestHelper();
                }
                return _RequestHelper;
            }
        }
        
        /// <summary>
        /// The returned ID is whatever the brightcoveAddImage processors stored in NewImageId, or
        /// the default value if none of them set it.
        /// </summary>
        public override long AddImageToVideo(AddImageCallArgs callArgs)
        {
            Assert.ArgumentNotNull(callArgs, "callArgs");

            AddImageArgs pipelineArgs = new AddImageArgs
            {
                VideoItem = callArgs.VideoItem,
                Parameters = callArgs.Parameters,
                FileName = callArgs.FileName,
                FileBytes = callArgs.FileBytes,
                FileContentType = callArgs.FileContentType
            };

            // The pipeline name must match a pipeline defined in configuration; processors
            // communicate only through pipelineArgs.
            CorePipeline.Run("brightcoveAddImage", pipelineArgs);

            return pipelineArgs.NewImageId;

        }

        /// <summary>
        /// Returns the item the pipeline stored in NewVideoItem, or null if no processor set it.
        /// </summary>
        public override VideoItem CreateVideo(CreateVideoCallArgs callArgs)
        {
            Assert.ArgumentNotNull(callArgs, "callArgs");

            CreateVideoArgs pipelineArgs = new CreateVideoArgs
            {
                VideoLibraryItem = callArgs.VideoLibraryItem,
                Parameters = callArgs.Parameters,
                FileName = callArgs.FileName,
                FileBytes = callArgs.FileBytes,
                FileContentType = callArgs.FileContentType
            };

            CorePipeline.Run("brightcoveCreateVideo", pipelineArgs);

            return pipelineArgs.NewVideoItem;
        }

        /// <summary>
        /// Only WasError decides the result here; unlike the delete methods, an aborted pipeline
        /// without WasError still reports true.
        /// </summary>
        public override bool UpdateVideo(UpdateVideoCallArgs callArgs)
        {
            Assert.ArgumentNotNull(callArgs, "callArgs");

            UpdateVideoArgs pipelineArgs = new UpdateVideoArgs
            {
                UseAllVideoItemFields = callArgs.UseAllVideoItemFields,
                VideoItem = callArgs.VideoItem,
                ItemChanges = callArgs.ItemChanges,
                Parameters = callArgs.Parameters
            };

            CorePipeline.Run("brightcoveUpdateVideo", pipelineArgs);

            return !pipelineArgs.WasError;
        }

        public override PlaylistItem CreatePlaylist(CreatePlaylistCallArgs callArgs)
        {
            Assert.ArgumentNotNull(callArgs, "callArgs");

            CreatePlaylistArgs pipelineArgs = new CreatePlaylistArgs
            {
                PlaylistLibraryItem = callArgs.PlaylistLibraryItem,
                Parameters = callArgs.Parameters
            };

            CorePipeline.Run("brightcoveCreatePlaylist", pipelineArgs);

            return pipelineArgs.NewPlaylistItem;
        }

        public override UploadStatusOptions GetUploadStatus(GetUploadStatusCallArgs callArgs)
        {
            Assert.ArgumentNotNull(callArgs, "callArgs");

            GetUploadStatusArgs pipelineArgs = new GetUploadStatusArgs
            {
                VideoItem = callArgs.VideoItem,
                Parameters = callArgs.Parameters
            };

            CorePipeline.Run("brightcoveGetUploadStatus", pipelineArgs);

            return pipelineArgs.UploadStatus;
        }

        public override bool DeleteVideo(DeleteVideoCallArgs callArgs)
        {
            Assert.ArgumentNotNull(callArgs, "callArgs");

            DeleteVideoArgs pipelineArgs = new DeleteVideoArgs
            {
                Parameters = callArgs.Parameters,
                VideoItem = callArgs.VideoItem
            };

            CorePipeline.Run("brightcoveDeleteVideo", pipelineArgs);

            // A delete that the service refused (WasError) fails as an aborted one does.
            return !pipelineArgs.Aborted && !pipelineArgs.WasError;
        }

        /// <summary>
        /// Succeeds only when the pipeline neither aborted nor flagged an error, the same rule as
        /// DeleteVideo.
        /// </summary>
        public override bool DeletePlaylist(DeletePlaylistCallArgs callArgs)
        {
            Assert.ArgumentNotNull(callArgs, "callArgs");

            DeletePlaylistArgs pipelineArgs = new DeletePlaylistArgs
            {
                Parameters = callArgs.Parameters,
                PlaylistItem = callArgs.PlaylistItem
            };

            CorePipeline.Run("brightcoveDeletePlaylist", pipelineArgs);

            return !pipelineArgs.Aborted && !pipelineArgs.WasError;
        }

        /// <summary>
        /// Returns null when no account or API settings can be found, and an empty list when the
        /// account simply has no videos. Callers can therefore tell a configuration problem from an
        /// empty library.
        /// </summary>
        public override List<VideoData> FindAllVideos(FindAllVideosCallArgs callArgs)
        {
            Assert.ArgumentNotNull(callArgs, "callArgs");
            Assert.ArgumentNotNull(callArgs.VideoLibraryItem, "callArgs.VideoLibraryItem");

            AccountItem accountItem = VideoEntityManager.GetAccountItem(callArgs.VideoLibraryItem.InnerItem);

            if (accountItem == null || accountItem.ApiAccountSettings == null)
            {
                Log.Error(
                    $"Brightcove (VideoOutboundProvider) - FindAllVideos - Unable to locate account item for item {callArgs.VideoLibraryItem.ID}.");
                return null;
            }

            string readUrl = accountItem.ApiAccountSettings.ReadUrl;

            // A caller-supplied parameters object is modified: its ReadToken is overwritten here,
            // and its PageNumber is advanced by the paging below.
            FindAllVideosParameters parameters = callArgs.Parameters ?? new FindAllVideosParameters();
            parameters.ReadToken = accountItem.ApiAccountSettings.ReadToken;

            RpcGetData rpcData = new RpcGetData();
            RequestHelper helper = new RequestHelper();
            List<VideoData> videoData = new List<VideoData>();

            FindAllVideos(readUrl, rpcData, helper, videoData, parameters);

            return videoData;
        }

        /// <summary>
        /// Fetches the page at parameters.PageNumber, appends its items, and recurses for the next
        /// page only when the page came back full. For example, with a page size of 100 and 250
        /// videos, the pages return 100, 100 and 50 items, and paging stops after the third because
        /// 50 differs from the page size. Recursion depth equals the number of pages fetched.
        /// </summary>
        protected virtual void FindAllVideos(string readUrl, RpcGetData rpcData, RequestHelper helper, List<VideoData> videoData, FindAllVideosParameters parameters)
        {
            // The same rpcData and parameters objects are reused on every recursive call, so the
            // incremented PageNumber reaches the next request.
            rpcData.Parameters = parameters;
            RpcGetListResponse<VideoData> responseData = helper.DoGetList<VideoData>(readUrl, rpcData);

            // An empty page ends paging. This also covers a total that is an exact multiple of the
            // page size, where the last full page is followed by an empty one.
            if (responseData.Items.Count == 0)
            {
                return;
            }

            videoData.AddRange(responseData.Items);

            // A full page may be followed by more items, so the next page is requested; a short
            // page is the last.
            if (responseData.PageSize == responseData.Items.Count)
            {
                parameters.PageNumber++;
                FindAllVideos(readUrl, rpcData, helper, videoData, parameters);
            }
        }

        /// <summary>
        /// Issues a single GET with the read token and returns the deserialized video. It returns
        /// null when the account settings are missing.
        /// </summary>
        public override VideoData FindVideoById(FindVideoCallArgs callArgs)
        {
            Assert.ArgumentNotNull(callArgs, "callArgs");
            Assert.ArgumentNotNull(callArgs.VideoLibraryItem, "callArgs.VideoLibraryItem");

            AccountItem accountItem = VideoEntityManager.GetAccountItem(callArgs.VideoLibraryItem.InnerItem);

            if (accountItem == null || accountItem.ApiAccountSettings == null)
            {
                Log.Error(
                    $"(VideoOutboundProvider) - FindVideoById - Unable to locate account item for item {callArgs.VideoLibraryItem.ID}.");
                return null;
            }

            string readUrl = accountItem.ApiAccountSettings.ReadUrl;

            FindVideoParameters parameters = callArgs.Parameters ?? new FindVideoParameters();
            parameters.ReadToken = accountItem.ApiAccountSettings.ReadToken;

            RpcGetData rpcData = new RpcGetData {Parameters = parameters};
            RequestHelper helper = new RequestHelper();

            return helper.DoGet<VideoData>(readUrl, rpcData);
        }

        /// <summary>
        /// Makes a single request with no paging loop, so it returns only the items of the one page
        /// the service sends back.
        /// </summary>
        public override List<PlaylistData> FindAllPlaylists(FindAllPlaylistsCallArgs callArgs)
        {
            Assert.ArgumentNotNull(callArgs, "callArgs");
            Assert.ArgumentNotNull(callArgs.PlaylistLibraryItem, "callArgs.PlaylistLibraryItem");

            AccountItem accountItem = VideoEntityManager.GetAccountItem(callArgs.PlaylistLibraryItem.InnerItem);

            if (accountItem == null || accountItem.ApiAccountSettings == null)
            {
                Log.Error(
                    $"(VideoOutboundProvider) - FindAllPlaylists - Unable to locate account item for item {callArgs.PlaylistLibraryItem.ID}.");
                return null;
            }

            string readUrl = accountItem.ApiAccountSettings.ReadUrl;

            FindAllPlaylistsParameters parameters = callArgs.Parameters ?? new FindAllPlaylistsParameters();
            parameters.ReadToken = accountItem.ApiAccountSettings.ReadToken;

            RpcGetData rpcData = new RpcGetData {Parameters = parameters};
            RequestHelper helper = new RequestHelper();

            RpcGetListResponse<PlaylistData> responseData = helper.DoGetList<PlaylistData>(readUrl, rpcData);

            return responseData.Items;
        }

        /// <summary>
        /// Same account-resolution steps as FindVideoById, but deserializes the response as a
        /// playlist.
        /// </summary>
        public override PlaylistData FindPlaylistById(FindPlaylistCallArgs callArgs)
        {
            Assert.ArgumentNotNull(callArgs, "callArgs");
            Assert.ArgumentNotNull(callArgs.PlaylistLibraryItem, "callArgs.PlaylistLibraryItem");

            AccountItem accountItem = VideoEntityManager.GetAccountItem(callArgs.PlaylistLibraryItem.InnerItem);

            if (accountItem == null || accountItem.ApiAccountSettings == null)
            {
                Log.Error(
                    $"(VideoOutboundProvider) - FindPlaylistById - Unable to locate account item for item {callArgs.PlaylistLibraryItem.ID}.");
                return null;
            }

            string readUrl = accountItem.ApiAccountSettings.ReadUrl;

            FindPlaylistParameters parameters = callArgs.Parameters ?? new FindPlaylistParameters();
            parameters.ReadToken = accountItem.ApiAccountSettings.ReadToken;

            RpcGetData rpcData = new RpcGetData {Parameters = parameters};
            RequestHelper helper = new RequestHelper();

            return helper.DoGet<PlaylistData>(readUrl, rpcData);
        }

        /// <summary>
        /// Like UpdateVideo, the result depends only on WasError, not on Aborted.
        /// </summary>
        public override bool UpdatePlaylist(UpdatePlaylistCallArgs callArgs)
        {
            Assert.ArgumentNotNull(callArgs, "callArgs");

            UpdatePlaylistArgs pipelineArgs = new UpdatePlaylistArgs
            {
                UseAllPlaylistItemFields = callArgs.UseAllPlaylistItemFields,
                PlaylistItem = callArgs.PlaylistItem,
                ItemChanges = callArgs.ItemChanges,
                Parameters = callArgs.Parameters
            };

            CorePipeline.Run("brightcoveUpdatePlaylist", pipelineArgs);

            return !pipelineArgs.WasError;
        }

        /// <summary>
        /// Uses a fast query under the media library for an item whose template is the account
        /// folder and whose Publisher ID field equals publisherId. SelectSingleItem yields the
        /// first match or null, and the return statement converts the Item to AccountItem
        /// implicitly.
        /// </summary>
        public override AccountItem GetAccountItem(long publisherId, Database database)
        {
            Assert.ArgumentNotNull(database, "database");

            Item item =
                database.SelectSingleItem(
                    $"fast:/sitecore/media library//*[@@templateid='{BrightcoveTemplates.AccountFolder.ID}' and @Publisher ID='{publisherId}']");

            return item;
        }

        /// <summary>
        /// Returns null when no accounts are configured or none has the requested publisher ID.
        /// </summary>
        public override ApiAccountSettings GetApiAccountSettings(long publisherId)
        {
            HashSet<ApiAccountSettings> settings = GetAllApiAccountSettings();

            if (settings == null || settings.Count == 0)
            {
                return null;
            }

            return settings.FirstOrDefault(i => i.PublisherId == publisherId);
        }

        /// <summary>
        /// Parses every configured account on the first call that finds at least one account, and
        /// returns the cached set afterwards.
        /// </summary>
        public override HashSet<ApiAccountSettings> GetAllApiAccountSettings()
        {
            if (_ApiAccountSettings == null)
            {
                HashSet<ApiAccountSettings> settingsHash = new HashSet<ApiAccountSettings>();

                // Each child of the brightcoveAccounts variable describes one account. Its value
                // attribute is the publisher ID, and its children, matched by their name
                // attribute, carry the tokens, URLs and sync flag.
                XmlNode configNodeBase = Factory.GetConfigNode(".//sc.variable[@name='brightcoveAccounts']");

                foreach (XmlNode configNode in configNodeBase)
                {
                    // Comment nodes inside the variable are skipped so that they are not parsed as
                    // accounts.
                    if (configNode.NodeType != XmlNodeType.Comment)
                    {
                        // Each account is parsed inside its own try block, so a missing or
                        // non-numeric value attribute logs that account's error and the remaining
                        // accounts still load.
                        try
                        {
                            long publisherId = long.Parse(configNode.Attributes["value"].Value);

                            // AccountName is set to a fixed literal. SyncInactiveVideos is true
                            // only when the value is "true" in any letter case; a missing value
                            // gives null and therefore false.
                            ApiAccountSettings settings = new ApiAccountSettings(publisherId)
                            {
                                AccountName = "AccountName",
                                AccountType = "Video",
                                ReadToken = GetVariableValue(configNode, "readToken"),
                                ReadUrl = GetVariableValue(configNode, "readUrl"),
                                WriteToken =
                                    GetVariableValue(configNode, "writeToken"),
                                WriteUrl = GetVariableValue(configNode, "writeUrl"),
                                SyncInactiveVideos =
                                    GetVariableValue(configNode, "syncInactiveVideos")
                                        ?.ToLower() == "true"
                            };

                            settingsHash.Add(settings);
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex.ToString());
                        }
                    }
                }

                // An empty result is not cached, so this call returns null and the next call
                // parses the configuration again.
                if (settingsHash.Count > 0)
                {
                    _ApiAccountSettings = settingsHash;
                }
            }

            return _ApiAccountSettings;
        }

        /// <summary>
        /// Looks for a direct child element whose name attribute equals variableName and returns
        /// that child's value attribute. For example, a child with name "readUrl" yields its value
        /// for variableName "readUrl". Returns null for a null node, an empty name, a missing child
        /// or a missing value attribute. variableName is placed directly into the XPath, and the
        /// callers here pass only fixed names.
        /// </summary>
        protected virtual string GetVariableValue(XmlNode configNode, string variableName)
        {
            if (configNode == null || string.IsNullOrEmpty(variableName))
            {
                return null;
            }

            string xpath = $"./*[@name='{variableName}']";

            XmlNode variableNode = configNode.SelectSingleNode(xpath);

            if (variableNode == null || variableNode.Attributes == null)
            {
                return null;
            }

            XmlAttribute attribute = variableNode.Attributes["value"];

            if (attribute == null)
            {
                return null;
            }

            return attribute.Value;
        }
    }
}
