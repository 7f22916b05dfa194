/*
 * Holds the fixed English texts of the Ooyala module. These cover messages about video playback,
 * captions and button texts for editor screens, delete warnings, error messages, and progress
 * messages for loading and synchronizing labels, assets and media players. Every member is a
 * public string constant, so callers read them without an instance. The ones containing {0} or {1}
 * are composite format strings that expect values in that order. In ContentLoader the same caption
 * texts are passed as literal keys to Translate.TextByLanguage.
 */
namespace Sitecore.Ooyala
{
  /// <summary>
  /// All members are const, so the compiler copies each value into every assembly that references
  /// it. A changed text only reaches those assemblies after they are rebuilt.
  /// </summary>
  public class Dictionary
  {
    /// <summary>
    /// The six texts starting with [OOYALA] share that prefix. The ones with one placeholder take a
    /// single value, and the ones with two take them in placeholder order; for example,
    /// OoyalaPlayheadTimeChangedToFor formatted with 12.5 and "Intro" gives "[OOYALA] Playhead time
    /// changed to 12.5 for: Intro".
    /// </summary>
    public const string OoyalaPlayCompletedFor = "[OOYALA] Play completed for: {0}";
    public const string OoyalaPlayheadTimeChangedToFor = "[OOYALA] Playhead time changed to {0} for: {1}";
    public const string OoyalaPlaybackAbortedAtFor = "[OOYALA] Playback aborted at {0} for: {1}";
    public const string OoyalaTheWholeVideoWasPlayedFor = "[OOYALA] The whole video was played for: {0}";
    /// <summary>
    /// Formatting with "Intro" and 42 gives "[OOYALA] The video 'Intro' was played to 42 s."
    /// because the trailing " s." is literal text.
    /// </summary>
    public const string OoyalaTheVideoWasPlayedToS = "[OOYALA] The video '{0}' was played to {1} s.";
    /// <summary>
    /// Here the percentage comes first and the video name second, the reverse of the line above: 75
    /// and "Intro" give "[OOYALA] 75% of the video 'Intro' was played." The % sign is literal, so
    /// the caller passes only the number.
    /// </summary>
    public const string OoyalaOfTheVideoWasPlayed = "[OOYALA] {0}% of the video '{1}' was played.";
    /// <summary>
    /// {0} is wrapped in escaped double quotes, so formatting with Media gives: Branch "Media" not
    /// found.
    /// </summary>
    public const string BranchNotFound = "Branch \"{0}\" not found.";
    /// <summary>
    /// From here on, names ending in an underscore hold caption texts that end in a colon, while
    /// the same name without the underscore (Name, Video, Channel, Description, Status) holds the
    /// bare word. APIKey_, APISecret_ and LoadContent carry the same texts that ContentLoader
    /// passes as literals to Translate.TextByLanguage, so a change on one side does not carry over
    /// to the other.
    /// </summary>
    public const string APIKey_ = "API Key:";
    public const string APISecret_ = "API Secret:";
    public const string LoadContent = "Load Content";
    public const string PreviewImage = "Preview Image";
    public const string Save = "Save";
    public const string VideoPreview = "Video Preview";
    public const string Type_ = "Type:";
    public const string All = "All";
    public const string Video = "Video";
    public const string Channel = "Channel";
    public const string Name_ = "Name:";
    public const string Description_ = "Description:";
    public const string Metadata_ = "Metadata:";
    public const string Status_ = "Status:";
    /// <summary>
    /// The five status texts from here to Failed have no placeholders and are used as written.
    /// </summary>
    public const string Live = "Live";
    public const string Paused = "Paused";
    public const string OnUploading = "On uploading";
    public const string OnProcessing = "On processing";
    public const string Failed = "Failed";
    public const string CreatedInAPeriod_ = "Created in a period:";
    public const string From_ = "From:";
    public const string To_ = "To:";
    public const string ModifiedInAPeriod_ = "Modified in a period:";
    public const string Search = "Search";
    public const string ItemName = "Item Name";
    public const string OoyalasName = "Ooyala's Name";
    public const string Description = "Description";
    public const string Status = "Status";
    public const string ItemIsNotAnOoyalaMediaObject = "Item is not an Ooyala media object.";
    public const string UploadVideo = "Upload Video";
    public const string VideoName_ = "Video Name:";
    public const string UploadVideo_ = "Upload Video:";
    public const string Upload = "Upload";
    public const string Error = "Error";
    public const string UploadVideoWasCancelled = "Upload video was cancelled.";
    public const string VideoDefinitionItemWasDeleted = "Video definition item was deleted.";
    public const string Cancel = "Cancel";
    public const string Close = "Close";
    public const string NoResults = "No results.";
    public const string Name = "Name";
    public const string AccountsListIsEmpty = "Accounts list is empty. Please, create new Ooyala account definition item!";
    /// <summary>
    /// The four delete warnings differ only in the object word and take no values.
    /// </summary>
    public const string TheVideoWillBeDeleted = "The video will be deleted from Ooyala and permanently deleted from Sitecore.";
    public const string TheChannelWillBeDeleted = "The channel will be deleted from Ooyala and permanently deleted from Sitecore.";
    public const string ThePlayerWillBeDeleted = "The player will be deleted from Ooyala and permanently deleted from Sitecore.";
    public const string TheLableWillBeDeleted = "The lable will be deleted from Ooyala and permanently deleted from Sitecore.";
    public const string AnAssetDoesNotHaveAnyPreviewImage = "An asset does not have any preview image";
    public const string Video_ = "Video:";
    public const string Channel_ = "Channel:";
    /// <summary>
    /// LoadError1 to LoadError3 are declared in the order 1, 3, 2; the digit is only part of each
    /// name, and callers pick a text by name, not by position.
    /// </summary>
    public const string LoadError1 = "Error: Account ID isn't specified or has incorrect format!";
    public const string LoadError3 = "Sitecore Job instance for the process doesn't exist!";
    public const string LoadProcessStopped = "Process is stopped!";
    public const string LoadError2 = "Server Error. For more detailes read Sitecore logs.";
    public const string StartProcess = "Process is sarted.";
    /// <summary>
    /// From here to GetPlayerRootItemFailed the texts are start, success and failure lines for a
    /// content loading run, grouped by stage. The stages are initializing the account, updating
    /// credentials, deleting existing content, and creating the label, asset and player roots and
    /// their items. Only VideosListCount, ChannelsListCount and PlayersListCount take a value, a
    /// count in {0}.
    /// </summary>
    public const string Initializing = "Initializing";
    public const string ExistAnotherProcess = "The action can't be complete because another loading process is running for this Account defeinition item!  Please, create a new Account definition item or wait for process will be complete!";
    public const string SwitchToProcess = "Switch to the existing process";
    public const string AccountInitingStart = "Initializing Account Item is in process.";
    public const string AccountItemEror1 = "Error: Account item doesn't exist!";
    public const string AccountInitingSuccess = "Initializing Account Item passed with success!";
    public const string AccountInitingFailed = "Initializing Account Item failed!";
    public const string FinishLoadProcess = "Process is finished with success!";
    public const string UpdateCredentials = "Updating Account Credentials";
    public const string UpdateCredentialsSuccess = "Updating Account Credentials passed with success!";
    public const string UpdateCredentialsFailed = "Updating Account Credentials Failed!";
    public const string DeleteExistingAssets = "Deleting existing media content passed with success!";
    public const string DeleteExistingAssetsSuccess = "Deleting existing media content passed with success!";
    public const string DeleteExistingAssetsFailed = "Deleting existing media content failed!";
    public const string CreateLabelRoot = "Item 'Labels List' is created!";
    public const string CreateLabelRootFailed = "Creating Item 'Labels List' failed!";
    public const string LoadLabelsStart = "Loading labels from the Ooyala server is in process";
    public const string CreateLabelItemsStart = "Creating label items is in process...";
    public const string CreateLabelItemsSuccess = "Creating labels process passed with success";
    public const string LoadlabelsSuccess = "Loading labels passed with success";
    public const string LoadLabelsFailed = "Loading labels process failed.";
    public const string CreateAssetRoot = "Item 'Media Content' is created!";
    public const string CreateAssetRootFailed = "Creating Item 'Media Content' failed!";
    public const string LoadAssetsStart = "Loading assets from the Ooyala server is in process...";
    /// <summary>
    /// For example, formatting with 12 gives "Assets list contains 12 videos."
    /// </summary>
    public const string VideosListCount = "Assets list contains {0} videos.";
    public const string ChannelsListCount = "Assets list contains {0} channels.";
    public const string CreateVideoItems = "Creating Video items is in process";
    public const string CreateChannelItems = "Creating Channel items is in process";
    public const string CreateVideoItemsSuccess = "Creating Video items passed with success";
    public const string CreateChannelItemsSuccess = "Creating Channel items passed with success";
    public const string LoadAssetsSuccess = "Loading assets passed with success";
    public const string LoadAssetsFailed = "Loading assets process failed.";
    public const string CreatePlayerRoot = "Item 'Players List' is created!";
    public const string CreatePlayerRootFailed = "Creating Item 'Players List' failed!";
    public const string LoadPlayersStart = "Loading media players from the Ooyala server is in process";
    public const string CreatePlayerItemsStart = "Creating media player items is in process...";
    public const string CreatePlayerItemsSuccess = "Creating media player items passed with success";
    public const string PlayersListCount = "Players list contains {0} media players.";
    public const string LoadPlayersSuccess = "Loading media players passed with success";
    public const string LoadPlayersFailed = "Loading media players process failed.";
    public const string GetLabelRootItemFailed = "Getting item 'Labels List' failed!";
    public const string GetAssetRootItemFailed = "Getting item 'Media Content' failed!";
    public const string GetPlayerRootItemFailed = "Getting item 'Players List' failed!";
    /// <summary>
    /// These are the label synchronization texts. GenerateSyncLabelOperationsSuccess takes the
    /// number of queued operations. Each Add, Update and Move text takes the label in {0}, while
    /// the Delete texts take an embed code. For example, DeleteLabelOperationStart with "abc" gives
    /// "Operation 'Delete' for Label with embed code'abc' is in process."
    /// </summary>
    public const string SyncLabelStart = "Labels Synchronization is in process.";
    public const string GenerateSyncLabelOperations = "Generating Labels Synchronization Operations...";
    public const string GenerateSyncLabelOperationsSuccess = "Generating Labels Synchronization Operations finished. There are {0} synchronization operations in the queue";
    public const string NullLabelSyncOperation = "Warning: label Synchronization Operation is null!";
    public const string AddLabelOperationStart = "'Add' operation for label '{0}' is in process.";
    public const string AddLabelOperationFailed1 = "Operation 'Add' for label '{0}' failed! Parent item doesn't exist.";
    public const string AddLabelOperationFailed2 = "Operation 'Add' for label '{0}' failed! Label cannot be crreated";
    public const string AddLabelOperationSuccess = "Operation 'Add' for label '{0}' passed with success!";
    public const string UpdateLabelOperationStart = "Operation 'Update' for label '{0}' is in process.";
    public const string UpdateLabelOperationFailed = "Operation 'Update' failed! Label {0} doesn't exist";
    public const string UpdateLabelOperationSuccess = "Operation 'Update' for label '{0}' passed with success!";
    public const string DeleteLabelOperationStart = "Operation 'Delete' for Label with embed code'{0}' is in process.";
    public const string DeleteLabelOperationFailed = "Operation 'Delete' failed! Label with embed code {0} doesn't exist";
    public const string DeleteLabelOperationSuccess = "Operation 'Delete' for Label with embed code '{0}' passed with success!";
    public const string MoveLabelOperationStart = "Operation 'Move' for Label '{0}' is in process.";
    public const string MoveLabelOperationFailed1 = "Operation 'Move' for label '{0}' is failed! Parent Item  doesn't exist.";
    public const string MoveLabelOperationFailed2 = "Operation 'Move' for label '{0}' failed!";
    public const string MoveLabelOperationFailed3 = "Operation 'Move' for label '{0}' is failed! The Label Item doesn't exist.";
    public const string MoveLabelOperationSuccess = "Operation 'Move' for Label '{0}' passed with success!";
    /// <summary>
    /// The asset texts follow the label pattern without a Move step and with an extra cancel text
    /// for Delete. The Delete texts again take an embed code in {0}, and the others take the asset
    /// as shown in quotes.
    /// </summary>
    public const string SyncAssetStart = "Asset Synchronization is in process.";
    public const string GenerateSyncAssetOperations = "Generating Assets Synchronization Operations...";
    public const string GenerateSyncAssetOperationsSuccess = "Generating Assets Synchronization Operations finished. There are {0} synchronization operations in the queue";
    public const string NullAssetSyncOperation = "Warning: Asset Synchronization Operation is null!";
    public const string AddAssetOperationStart = "Operation 'Add' for Asset '{0}' is in process.";
    public const string AddAssetOperationFailed = "Operation 'Add' for an asset '{0}' failed. An Asset Item cannnot be created.";
    /// <summary>
    /// This text, like AddPlayerOperationSuccess, begins with a space that stays in the formatted
    /// output.
    /// </summary>
    public const string AddAssetOperationSuccess = " Operation 'Add' for Asset '{0}' passed with success!";
    public const string UpdateAssetOperationStart = "Operation 'Update' for Asset '{0}' is in process.";
    public const string UpdateAssetOperationFailed = "Operation 'Update' failed! An asset {0} doesn't exist";
    public const string UpdateAssetOperationSuccess = "Operation 'Update' for Asset '{0}' passed with success!";
    public const string DeleteAssetOperationStart = "Operation 'Delete' for Asset with embed code'{0}' is in process.";
    public const string DeleteAssetOperationFailed = "Operation 'Delete' failed! Asset with embed code {0} doesn't exist";
    public const string DeleteAssetOperationSuccess = "Operation 'Delete' for Asset with embed code '{0}' passed with success!";
    public const string DeleteAssetOperationCanceled = "Operation 'Delete' for Asset with embed code '{0}' is cancelled!";
    /// <summary>
    /// The media player texts mirror the asset set without the cancel text. Their Delete texts take
    /// an embed code in {0}, and the others take the player.
    /// </summary>
    public const string SyncPlayerStart = "Media Players Synchronization is in process.";
    public const string GenerateSyncPlayerOperations = "Generating Media Players Synchronization Operations...";
    public const string GenerateSyncPlayerOperationsSuccess = "Generating Media Players  Synchronization Operations finished. There are {0} synchronization operations in the queue";
    public const string NullPlayerSyncOperation = "Warning: Asset Synchronization Operation is null!";
    public const string AddPlayerOperationStart = "Operation 'Add' for Player '{0}' is in process.";
    public const string AddPlayerOperationFailed = "Operation 'Add' for an Player '{0}' failed. Parent item doesn't exist.";
    public const string AddPlayerOperationSuccess = " Operation 'Add' for Player '{0}' passed with success!";
    public const string UpdatePlayerOperationStart = "Operation 'Update' for Player '{0}' is in process.";
    public const string UpdatePlayerOperationFailed = "Operation 'Update' failed! An Player {0} doesn't exist";
    public const string UpdatePlayerOperationSuccess = "Operation 'Update' for Player '{0}' passed with success!";
    public const string DeletePlayerOperationStart = "Operation 'Delete' for Player with embed code'{0}' is in process.";
    public const string DeletePlayerOperationFailed = "Operation 'Delete' failed! Player with embed code {0} doesn't exist";
    public const string DeletePlayerOperationSuccess = "Operation 'Delete' for Player with embed code '{0}' passed with success!";
  }
}
