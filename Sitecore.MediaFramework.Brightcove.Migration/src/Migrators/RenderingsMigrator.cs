namespace Sitecore.MediaFramework.Brightcove.Migration.Migrators
{
  using System.Collections.Specialized;
  using System.Linq;
  using System.Xml.Linq;

  using Data;
  using Data.Fields;
  using Data.Items;
  using Layouts;

  using RestSharp.Contrib;

  using Sitecore.MediaFramework.Account;
  using Sitecore.MediaFramework.Diagnostics;
  using Sitecore.MediaFramework.Exceptions;
  using Sitecore.MediaFramework.Players;

  /// <summary>
  /// Replaces the old Brightcove player renderings of a layout with the new rendering. Its data
  /// source becomes the new video or playlist (the one with the Brightcove ID of the first item in
  /// the old data source's Video or Playlist field), its parameters the new player properties (the
  /// player of the old data source's parent, the old Width and Height, else the new player's)
  /// followed by the other old parameters.
  /// </summary>
  public class RenderingsMigrator : Migrator
  {
    /// <summary>
    /// Migrates the layout field on every device; the field is written once, when a rendering was
    /// replaced.
    /// </summary>
    /// <param name="field">The field.</param>
    public override void MigrateField(Field field)
    {
      XNamespace s = "s";
      XDocument layout = null;

      foreach (Item device in this.database.GetItem("/sitecore/layout/Devices").Children)
      {
        foreach (RenderingReference rendering in field.Item.Visualization.GetRenderings((DeviceItem)device, true))
        {
          Item mediaItem;
          string parameters;
          if (rendering.RenderingID != ItemIDs.OldRendering || !this.MigrateRendering(rendering, out mediaItem, out parameters))
          {
            continue;
          }

          layout = layout ?? XDocument.Parse(field.Value);
          XElement element = layout.Descendants("r").First(r => (string)r.Attribute("uid") == rendering.UniqueId);
          element.SetAttributeValue(s + "ds", mediaItem.ID.ToString());
          element.SetAttributeValue(s + "id", ItemIDs.NewRendering.ToString());
          element.SetAttributeValue(s + "par", parameters);
        }
      }

      if (layout != null)
      {
        field.Item.Editing.BeginEdit();
        field.SetValue(layout.ToString(SaveOptions.DisableFormatting), true);
        field.Item.Editing.EndEdit();
      }
    }

    /// <summary>
    /// Finds the new media item and makes the new parameters of an old rendering; logs and returns
    /// false when one of them cannot be found.
    /// </summary>
    protected virtual bool MigrateRendering(RenderingReference rendering, out Item mediaItem, out string parameters)
    {
      mediaItem = null;
      parameters = null;

      Item dataSource = string.IsNullOrEmpty(rendering.Settings.DataSource) ? null : this.database.GetItem(rendering.Settings.DataSource);
      if (dataSource == null)
      {
        LogHelper.Error("Data source of the old rendering does not exist. Rendering UID: " + rendering.UniqueId, this);
        return false;
      }

      string template = dataSource.TemplateID.ToString();
      string mediaField = template == Constants.StringValues.OldTemplatesIDs.VideoRendering
                            ? Constants.Names.ItemFields.Video
                            : template == Constants.StringValues.OldTemplatesIDs.PlaylistRendering ? Constants.Names.ItemFields.Playlist : null;
      string oldMediaId = mediaField == null ? null : dataSource[mediaField].Split('|').FirstOrDefault(ID.IsID);
      Item oldMedia = oldMediaId == null ? null : this.database.GetItem(ID.Parse(oldMediaId));
      if (oldMedia == null)
      {
        LogHelper.Error("Data source of the old rendering names no video or playlist. Rendering UID: " + rendering.UniqueId, this);
        return false;
      }

      mediaItem = this.FindMediaItem(Constants.Names.ItemFields.ID, oldMedia[Constants.Names.ItemFields.ID]);
      if (mediaItem == null || AccountManager.GetAccountItemForDescendant(mediaItem) == null)
      {
        LogHelper.Error("Media Item or Account Item cannot be found. Rendering UID: " + rendering.UniqueId, this);
        return false;
      }

      Item player;
      try
      {
        player = this.database.GetItem(this.GetPlayerId(this.database, dataSource.Parent[Constants.Names.ItemFields.PlayerID]));
      }
      catch (MediaFrameworkException ex)
      {
        LogHelper.Error(ex.Message + ". Rendering UID: " + rendering.UniqueId, this);
        return false;
      }

      NameValueCollection oldParameters = HttpUtility.ParseQueryString(rendering.Settings.Parameters);
      var properties = new PlayerProperties
                         {
                           Width = this.GetSizeParameters(oldParameters, Constants.Names.RenderingsParameters.Width, this.GetPlayerSize(player, FieldIDs.Player.Width, MediaFrameworkContext.DefaultPlayerSize.Width)),
                           Height = this.GetSizeParameters(oldParameters, Constants.Names.RenderingsParameters.Height, this.GetPlayerSize(player, FieldIDs.Player.Height, MediaFrameworkContext.DefaultPlayerSize.Height)),
                           PlayerId = player.ID
                         };

      oldParameters.Remove(Constants.Names.RenderingsParameters.Width);
      oldParameters.Remove(Constants.Names.RenderingsParameters.Height);
      parameters = properties + (oldParameters.Count > 0 ? "&" + oldParameters : string.Empty);
      return true;
    }

    /// <summary>
    /// The new player's own size, or the default when it has none.
    /// </summary>
    protected virtual int GetPlayerSize(Item player, ID fieldId, int defaultValue)
    {
      int result;
      return int.TryParse(player[fieldId], out result) ? result : defaultValue;
    }
  }
}
