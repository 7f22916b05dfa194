/*
 * Redirects item IDs written in a field's text so that links to items of three template groups
 * point at matching video or channel, player or label items under the media framework root.
 * MigrateField finds braced and short IDs in the field value and loads each referenced item. Based
 * on the item's template, it passes the item's embed code or ID to MigrateID. MigrateID locates
 * the new item through the search index or a fast query and edits a shared StringBuilder. The
 * field is saved once, after all matches, and only if the text changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using RestSharp.Contrib;
using Sitecore.ContentSearch.SearchTypes;
using Sitecore.Data;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Utils = Sitecore.Integration.Common.Utils;
using Sitecore.Layouts;
using Sitecore.MediaFramework.Diagnostics;
using Sitecore.MediaFramework.Indexing;
using Sitecore.MediaFramework.Ooyala.Indexing.Entities;
using Sitecore.MediaFramework.Players;

namespace Sitecore.MediaFramework.Ooyala.Migration.Migrators
{
  public class LinksMigrator : Migrator
  {
    protected Item linkItem;
    /// <summary>
    /// Working copy of the field text that MigrateID edits in place; MigrateField must reset it
    /// from the field value before any MigrateID call.
    /// </summary>
    protected StringBuilder newValue;
    protected Field field;

    public override void MigrateField(Field field)
    {
      this.field = field;
      this.newValue = new StringBuilder(field.Value);

      // Matches either a braced GUID (38 characters including braces) or a 32-hex-digit short ID;
      // only upper-case hex digits match.
      string regex = string.Format("{0}|{1}", @"\{([0-9A-F-]{36})\}", "([0-9A-F]{32})");
      MatchCollection matches = Regex.Matches(field.Value, regex);

      foreach (Match m in matches)
      {
        string id = m.Value;
        ShortID shortId;

        // A short ID is converted to braced form only for the database lookup; m.Value keeps the
        // original text so the later replacement searches for the same form.
        if (ShortID.IsShortID(m.Value))
        {
          if (ShortID.TryParse(m.Value, out shortId))
            id = shortId.ToID().ToString();
        }

        if (ID.IsID(m.Value) || ShortID.IsShortID(m.Value))
        {
          // An ID that resolves to no item is logged and its text is left unchanged.
          this.linkItem = this.database.GetItem(new ID(id));
          if (this.linkItem != null)
          {
            String templateId = this.linkItem.TemplateID.ToString();

            // The template picks which field identifies the item, which new templates to accept
            // and which search result type MigrateID queries; other templates are skipped.
            if (templateId == "{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}" || templateId == "{C65C1931-8EA9-413A-A613-5FF7F4E669EB}")
            {
              var embed = this.linkItem["Embed"];
              MigrateID<AssetSearchResult>(
                new List<ID> { TemplateIDs.Video, TemplateIDs.Channel },
                i => i.EmbedCode == embed,
                m.Value,
                "EmbedCode",
                embed);
            }
            else if (templateId == "{6C240DE6-045B-4BD4-B465-D9CF6B0D573C}")
            {
              var playerId = this.linkItem["Id"];
              MigrateID<PlayerSearchResult>(
                new List<ID> { TemplateIDs.Player },
                i => i.Id == playerId,
                m.Value,
                "ID",
                playerId);
            }
            else if (templateId == "{27688BF8-B60C-4A6E-93B0-599B7BDC0CFF}")
            {
              var labelId = this.linkItem["ID"];
              MigrateID<LabelSearchResult>(
                new List<ID> { TemplateIDs.Label },
                i => i.Id == labelId,
                m.Value,
                "ID",
                labelId);
            }
          }
          else
          {
            LogHelper.Warn("Item does not exist or not item's ID (brouken link for migration): " + id, this);
          }
        }
      }
      // Skipping the save when nothing matched avoids editing items whose links needed no
      // migration.
      if (this.newValue.ToString() != field.Value)
      {
        field.Item.Editing.BeginEdit();
        field.SetValue(this.newValue.ToString(), true);
        field.Item.Editing.EndEdit();
      }
    }

    protected virtual void MigrateID<T>(
      List<ID> allovedTemplates,
      System.Linq.Expressions.Expression<Func<T, bool>> selector,
      string id,
      string idFieldName,
      string fieldVal)
      where T : SearchResultItem, new()
    {
      // The index lookup comes first: items under the media framework root with an allowed
      // template that also satisfy the selector; the first hit is taken.
      var ancestorFilter = Utils.ContentSearchUtil.GetAncestorFilter<T>(this.mfRoot, allovedTemplates);
      var predicate = ContentSearch.Linq.Utilities.PredicateBuilder.And(ancestorFilter, selector);
      var assets = Utils.ContentSearchUtil.FindAll(Sitecore.MediaFramework.Ooyala.Constants.IndexName, predicate);
      Item assetItem;
      if (assets.Count > 0)
      {
        assetItem = assets[0].GetItem();
      }
      else
      {
        // Fallback fast query: the allowed templates are OR-ed, e.g. two templates give
        // (@@templateid = 'A' or @@templateid = 'B'), and the named field must equal fieldVal
        // exactly.
        var templateIDs = new StringBuilder();
        foreach (ID templateId in allovedTemplates)
        {
          if (templateIDs.Length > 0)
            templateIDs.Append(" or ");
          templateIDs.Append(String.Format("@@templateid = '{0}'", templateId));
        }
        var query = String.Format("fast:{0}//*[({1}) and @{2} = '{3}']", this.mfRoot.Paths.FullPath, templateIDs, idFieldName, fieldVal);
        assetItem = this.database.SelectSingleItem(query);
      }
      if (assetItem != null)
      {
        // A 38-character match was a braced ID and gets the new braced ID; a 32-character match
        // gets the new short ID. Replace swaps every occurrence of that text; if no item was found
        // the text stays as it was.
        this.newValue.Replace(id, id.Length == 38 ? assetItem.ID.ToString() : assetItem.ID.ToShortID().ToString());
      }
    }
  }
}
