/*
 * Renders a Brightcove player control from the hosting sublayout's data source item. Page_Load
 * resolves that item from the context database; when it is missing, the page editor shows the
 * selection label and nothing else is set. Otherwise the player's id, size, autostart, background
 * and wmode come from the data source's parent item. The data source's template then chooses
 * single-video or playlist handling, and each uses the first entry selected in the Video or
 * Playlist multilist. Each branch sets VideoList and clears the combo and tab collections it does
 * not use, so settings from earlier requests do not linger on the control.
 */
namespace Sitecore.Video.Brightcove.Website.Sublayouts
{
  using System;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Video.Brightcove.Diagnostics;
  using Sitecore.Video.Brightcove.Entities.Items;
  using Sitecore.Web.UI;
  using Sitecore.Web.UI.WebControls;
  using Communication;
  using Data.Fields;
  using UI;

  public class BrightcoveVideoPlayer : System.Web.UI.UserControl
  {
    protected VideoPlayer vpPlayer;
    protected System.Web.UI.WebControls.Label lblSelect;

    protected virtual void Page_Load(object sender, EventArgs e)
    {
      Item dataSourceItem = this.GetDataSourceItem();
      if (dataSourceItem == null)
      {
        // if this is page editor mode, show the 'no selection made' label
        if(Sitecore.Context.PageMode.IsPageEditor)
        {
          this.lblSelect.Visible = true;
        }
        return;
      }

      this.SetVideoPlayerFromDataSourceItem(this.vpPlayer, dataSourceItem);
    }

    protected virtual Item GetDataSourceItem()
    {
      // The cast throws InvalidCastException if this control is not hosted in a Sublayout; its
      // DataSource value is what the context database resolves.
      var sublayout = (Sublayout)this.Parent;
      var path = sublayout.DataSource;
      return Sitecore.Context.Database.GetItem(path);
    }

    protected virtual void SetVideoPlayerFromDataSourceItem(VideoPlayer player, Item dataSourceItem)
    {
      PlayerItem playerItem = this.GetPlayerItemFromDataSource(dataSourceItem);
      if (playerItem == null)
      {
        return;
      }

      // Player settings are copied before the template check, so they are applied even when the
      // data source type is rejected below.
      player.PlayerID = playerItem.BrightcoveId;
      player.Height = playerItem.Height;
      player.Width = playerItem.Width;
      player.AutoStart = playerItem.AutoStart;
      this.vpPlayer.BackColor = playerItem.BackgroundColor;
      player.CssClass = "BrightcoveExperience";
      player.WMode = playerItem.WMode.ToString();

      if (dataSourceItem.TemplateID == BrightcoveTemplates.VideoPlayer.ID)
      {
        this.HandleSingleVideo(player, dataSourceItem, playerItem);
      }
      else if (dataSourceItem.TemplateID == BrightcoveTemplates.PlaylistPlayer.ID)
      {
        this.HandlePlaylist(player, dataSourceItem, playerItem);
      }
      else
      {
        Log.Error(string.Format("(BrightcoveVideoPlayer sublayout) - The specified player type {0} is not supported as a data source.", dataSourceItem.TemplateID));
      }
    }

    protected virtual PlayerItem GetPlayerItemFromDataSource(Item dataSourceItem)
    {
      if (dataSourceItem == null)
      {
        return null;
      }

      // The player is taken to be the data source's direct parent; GetBrightcoveId in the search
      // panel looks further up for a Player ancestor instead.
      return new PlayerItem(dataSourceItem.Parent);
    }

    protected virtual void HandleSingleVideo(VideoPlayer player, Item dataSourceItem, PlayerItem playerItem)
    {
      var videoField = (MultilistField)dataSourceItem.Fields["Video"];
      
      if (videoField == null)
      {
        Log.Error(string.Format("(BrightcoveVideoPlayer) - No multilist field named Video was found on item {0}.", dataSourceItem.ID));
        return;
      }

      // Only the first selected video is played; any further selections are ignored.
      var videos = videoField.GetItems();
      if (videos.Length == 0)
      {
        Log.Error(string.Format("(BrightcoveVideoPlayer) - No video was selected on item {0}.", dataSourceItem.ID));
        return;
      }

      var video = (VideoItem)videos[0];
      player.VideoID = video.BrightcoveId;

      // VideoList and both playlist collections are reset so that a previous playlist setup does
      // not stay on the control.
      player.VideoList = -1;
      player.PlaylistCombos.Clear();
      player.PlaylistTabs.Clear();
    }

    protected virtual void HandlePlaylist(VideoPlayer player, Item dataSourceItem, PlayerItem playerItem)
    {
      var playlistField = (MultilistField)dataSourceItem.Fields["Playlist"];
      
      if (playlistField == null)
      {
        Log.Error(string.Format("(BrightcoveVideoPlayer) - No multilist field named Playlist was found on item {0}.", dataSourceItem.ID));
        return;
      }

      Item[] playlistItems = playlistField.GetItems();
      if (playlistItems.Length == 0)
      {
        Log.Error(string.Format("(BrightcoveVideoPlayer) - No playlist was selected on item {0}.", dataSourceItem.ID));
        return;
      }

      var playlist = (PlaylistItem)playlistItems[0];

      // A PlaylistType outside these three cases adds no playlist, leaving only the player
      // settings copied earlier.
      switch (playerItem.PlaylistType)
      {
        case PlayerPlaylistTypeOptions.ComboBox:
          this.HandlePlaylistComboBox(player, dataSourceItem, playerItem, playlist);
          break;

        case PlayerPlaylistTypeOptions.Tabbed:
          this.HandlePlaylistTabbed(player, dataSourceItem, playerItem, playlist);
          break;

        case PlayerPlaylistTypeOptions.VideoList:
          this.HandlePlaylistVideoList(player, dataSourceItem, playerItem, playlist);
          break;
      }
    }

    protected virtual void HandlePlaylistComboBox(VideoPlayer player, Item dataSourceItem, PlayerItem playerItem, PlaylistItem playlistItem)
    {
      player.VideoList = -1;

      // Combo mode adds a single combo holding the playlist's Brightcove id and clears any tabs.
      var playlistCombo = new PlaylistCombo(playlistItem.BrightcoveId);
      player.PlaylistCombos.Add(playlistCombo);
      player.PlaylistTabs.Clear();
    }

    protected virtual void HandlePlaylistTabbed(VideoPlayer player, Item dataSourceItem, PlayerItem playerItem, PlaylistItem playlistItem)
    {
      // Wrapper control data doesn't reset unless we clear it
      player.VideoList = -1;
      player.PlaylistCombos.Clear();

      var playlistTab = new PlaylistTab(playlistItem.BrightcoveId);

      // this should only happen once, because it will just be one playlist tab
      player.PlaylistTabs.Add(playlistTab);
    }

    protected virtual void HandlePlaylistVideoList(VideoPlayer player, Item dataSourceItem, PlayerItem playerItem, PlaylistItem playlistItem)
    {
      // Reads the playlist's field named "ID"; long.Parse throws if that value is empty or not
      // numeric.
      player.VideoList = long.Parse(playlistItem["ID"]);

      // Wrapper control data doesn't reset unless we clear it
      player.PlaylistCombos.Clear();
      player.PlaylistTabs.Clear();
    }
  }
}
