/*
 * Per-account facade that keeps the account item and hands out one helper of each kind. Each
 * helper is created on its first property access and cached in a field for later calls. Helpers
 * built from AccountItem (load/sync manager, asset editor, upload manager, player editor, labels
 * editor) get the item that is set at that first access. The media and players managers instead
 * get an Account built from the item's Api Key and Api Secret at that moment.
 */
using Sitecore.Data.Items;
using Sitecore.Ooyala.Manager.AccountManagers;
using Sitecore.Ooyala.Manager.AccountManagers.Labels;
using Sitecore.Ooyala.Manager.AccountManagers.MediaContent;
using Sitecore.Ooyala.Manager.AccountManagers.MediaPalayers;
using Sitecore.Ooyala.Provider.Managers;

namespace Sitecore.Ooyala.Manager
{
  public class AccountManager : ContentManager
  {
    private MediaManager mediaManager;

    private PlayersManager playersManager;

    private LoadSyncManager loadSyncManager;

    private ContentEditor contentEditor;

    private MediaPlayerEditor mediaPlayerEditor;

    private VideoUploadManager videoUploadManager;

    private LabelsEditor labelsEditor;

    public AccountManager(Item accountItem)
    {
      this.AccountItem = accountItem; 
    }

    public LoadSyncManager AccountLoadSyncManager
    {
      get 
      {
        if (loadSyncManager == null && (loadSyncManager == null)){
          loadSyncManager = new LoadSyncManager(this.AccountItem);
        }
        return loadSyncManager; 
      }
     }

    public MediaManager AccountMediaManager
    {
      get 
      {
        if (mediaManager == null && (mediaManager == null)){
          // The Account is read only once, here. Reassigning AccountItem later does not rebuild
          // this cached manager, because the field is already set.
          mediaManager = new MediaManager { Account = this.Account };
        }
        return mediaManager; }
    }

    public ContentEditor AccountContentEditor
    {
      get {
        // The property is typed as ContentEditor, but the instance behind it is an AssetEditor.
        return contentEditor ?? (contentEditor = new AssetEditor(AccountItem));
      }
    }

    public VideoUploadManager AccountVideoUploadManager
    {
      get
      {
        return videoUploadManager ?? (videoUploadManager = new VideoUploadManager(AccountItem));
      }
    }

    public PlayersManager AccountPlayersManager
    {
      get { return playersManager ?? (playersManager = new PlayersManager { Account = Account }); }
    }

    public MediaPlayerEditor AccountMediaPlayerEditor
    {
      get { return mediaPlayerEditor ?? (mediaPlayerEditor = new MediaPlayerEditor(AccountItem)); }
    }

    public LabelsEditor AccountLabelsEditor
    {
      get 
      {
        if (labelsEditor == null){
          labelsEditor = new LabelsEditor(AccountItem);
        }
        return labelsEditor;
      }
    }
   
  }
}
