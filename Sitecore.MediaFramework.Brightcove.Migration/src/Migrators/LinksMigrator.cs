/*
 * Rewrites item IDs stored in a field's raw value so that references to legacy Brightcove items
 * point to the matching Media Framework items. MigrateField finds braced GUIDs and 32-digit short
 * IDs in the value and loads each one from the master database. For items on a legacy template, it
 * works out the Brightcove id. MigrateID then looks for a Video, Playlist or Player item with that
 * id under the Media Framework root, trying the search index first and a fast query second. It
 * replaces the text in the shared newValue buffer, and the field is saved only if the buffer
 * changed.
 */
namespace Sitecore.MediaFramework.Brightcove.Migration.Migrators
{
  using System;
  using System.Collections.Generic;
  using System.Linq.Expressions;
  using System.Text;
  using System.Text.RegularExpressions;

  using Data;
  using Data.Fields;
  using Data.Items;
  using Integration.Common.Utils;
  using Media;

  using Sitecore.ContentSearch.Linq.Utilities;
  using Sitecore.MediaFramework.Diagnostics;

  public class LinksMigrator : Migrator
  {
    /// <summary>
    /// This buffer is shared by MigrateField and MigrateID and is reset at the start of each
    /// MigrateField call, so one instance must not process two fields at the same time.
    /// </summary>
    protected StringBuilder newValue;

    /// <summary>
    /// Migrates the field.
    /// </summary>
    /// <param name="field">The field.</param>
    public override void MigrateField(Field field)
    {
      this.newValue = new StringBuilder(field.Value);

      // Matches either a braced 36-character GUID or a bare 32-hex-digit short ID. Only uppercase
      // hex digits match, because no ignore-case option is set.
      var pattern = string.Format("{0}|{1}", @"\{([0-9A-F-]{36})\}", "([0-9A-F]{32})");
      var ids = Regex.Matches(field.Value, pattern);

      foreach (Match idMatch in ids)
      {
        var guidValue = idMatch.Value;

        // Process only IDs & short IDs
        if (ShortID.IsShortID(idMatch.Value))
        {
          ShortID shortId;

          // Converts the short ID to braced form so that new ID(...) below can parse it.
          ShortID.TryParse(idMatch.Value, out shortId);
          
          guidValue = shortId.ToID().ToString();
        }

        // Matches that are neither a valid ID nor a valid short ID are logged and skipped.
        if (!ID.IsID(idMatch.Value) && !ShortID.IsShortID(idMatch.Value))
        {
          LogHelper.Warn("Item does not exist or not item's ID (brouken link for migration): " + guidValue, this);
          continue;
        }

        var item = this.database.GetItem(new ID(guidValue));
        if (item == null)
        {
          continue;
        }

        var templateId = item.TemplateID.ToString();
        if (templateId != Constants.StringValues.OldTemplatesIDs.Video && templateId != Constants.StringValues.OldTemplatesIDs.Playlist && templateId != Constants.StringValues.OldTemplatesIDs.Player && templateId != Constants.StringValues.OldTemplatesIDs.VideoRendering && templateId != Constants.StringValues.OldTemplatesIDs.PlaylistRendering)
        {
          continue;
        }

        // Legacy player items keep their Brightcove id in "Player ID", while video and playlist
        // items keep it in "ID". Rendering items are overridden just below to use their parent's
        // "Player ID".
        var playerId = templateId == Constants.StringValues.OldTemplatesIDs.Player ? item[Constants.Names.ItemFields.PlayerID] : item[Constants.Names.ItemFields.ID];
        if (templateId == Constants.StringValues.OldTemplatesIDs.VideoRendering || templateId == Constants.StringValues.OldTemplatesIDs.PlaylistRendering)
        {
          playerId = item.Parent[Constants.Names.ItemFields.PlayerID];
        }

        // The original matched text is passed along so that the replacement keeps the same format,
        // braced or short.
        this.MigrateID<SearchResult>(
          new List<ID> { TemplateIDs.Video, TemplateIDs.Playlist, TemplateIDs.Player },
          (i => i.Id == playerId),
          idMatch.Value,
          playerId);
      }

      // Writing only on change avoids editing fields that were left untouched.
      if (this.newValue.ToString() != field.Value)
      {
        // Update field
        field.Item.Editing.BeginEdit();
        field.SetValue(this.newValue.ToString(), true);
        field.Item.Editing.EndEdit();
      }
    }

    /// <summary>
    /// The migrate id.
    /// </summary>
    /// <param name="allovedTemplates">
    /// The alloved templates.
    /// </param>
    /// <param name="selector">
    /// The selector.
    /// </param>
    /// <param name="migrateId">
    /// The migrate id.
    /// </param>
    /// <param name="id">
    /// The id.
    /// </param>
    /// <typeparam name="T">
    /// Type of search result
    /// </typeparam>
    protected virtual void MigrateID<T>(List<ID> allovedTemplates, Expression<Func<T, bool>> selector, string migrateId, string id) where T : Sitecore.ContentSearch.SearchTypes.SearchResultItem, new()
    {
      // Limits the search to descendants of the Media Framework root that use one of the allowed
      // templates.
      var filter = ContentSearchUtil.GetAncestorFilter<T>(this.mfRoot, allovedTemplates);

      List<T> items = ContentSearchUtil.FindAll(MediaFramework.Brightcove.Constants.IndexName, filter.And(selector));

      Item item;
      // When the index returns several hits, the first one is used.
      if (items.Count > 0)
      {
        item = items[0].GetItem();
      }
      else
      {
        // we will try to find it through xpath
        var queryTemplatesCondition = new StringBuilder();
        // Builds a clause such as "@@templateid = '{A}' or @@templateid = '{B}'" for the
        // fast-query fallback.
        foreach (ID templateId in allovedTemplates)
        {
          if (queryTemplatesCondition.Length > 0)
          {
            queryTemplatesCondition.Append(" or ");
          }

          queryTemplatesCondition.Append(string.Format("@@templateid = '{0}'", templateId));
        }

        // This query runs only when the index finds nothing, and it matches the item's "ID" field
        // against id under the root.
        string xpath = string.Format("fast:{0}//*[({1}) and @ID = '{2}']", this.mfRoot.Paths.FullPath, queryTemplatesCondition, id);
        item = this.database.SelectSingleItem(xpath);
      }

      // A 38-character match is a braced GUID and is replaced in braced form; any other match is
      // replaced with the short ID. StringBuilder.Replace changes every occurrence of the text in
      // the buffer.
      if (item != null)
      {
        // possible only one
        this.newValue.Replace(migrateId, migrateId.Length == 38 ? item.ID.ToString() : item.ID.ToShortID().ToString());
      }
    }
  }
}
