/*
 * Walks the chosen items and runs three migrators over each one. The layout field goes through the
 * renderings migrator first, then every field goes through the embedded HTML and link migrators.
 * Each step sits in its own try block, so a failure is logged and the next field or item is still
 * processed. The migrators are created once per provider and reused for all items.
 */
using System.Collections.Generic;
using System.Configuration.Provider;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.MediaFramework.Ooyala.Migration.Migrators;

namespace Sitecore.MediaFramework.Ooyala.Migration
{
  using Sitecore.Collections;
  using Sitecore.Data.Fields;
  using Sitecore.Integration.Common.Extensions;
  using Sitecore.Layouts;
  using Sitecore.MediaFramework.Account;
  using Sitecore.MediaFramework.Diagnostics;
  using Sitecore.MediaFramework.Indexing;
  using Sitecore.MediaFramework.Players;
  using Sitecore.Resources.Media;

  using LogHelper = Sitecore.MediaFramework.Diagnostics.LogHelper;

  public class MigrationProvider : ProviderBase
  {
    private readonly EmbededHtmlMigrator embededHtmlMigrator = new EmbededHtmlMigrator();
    private readonly RenderingsMigrator renderingsMigrator = new RenderingsMigrator();
    private readonly LinksMigrator linksMigrator = new LinksMigrator();

    public virtual void MigrateContent(Item rootitem, bool isDeep)
    {
      // Items are produced lazily, one at a time, as this loop asks for them.
      foreach (var item in this.GetItems(rootitem, isDeep))
      {
        try
        {
          this.MigrateItem(item);
        }
        catch (System.Exception exp)
        {
          Sitecore.MediaFramework.Diagnostics.LogHelper.Error("Migration process failed.", this, exp);
        }
      }
    }

    protected virtual void MigrateItem(Item item)
    {
      try
      {
        // The layout field is handled once per item, before the per-field loop.
        renderingsMigrator.MigrateField(item.Fields[Constants.Names.ItemFields.Renderings]);
      }
      catch (System.Exception exp)
      {
        LogHelper.Error($"Rendering migration failed. Item Id:{item.ID}", this, exp);
      }

      foreach (Field field in item.Fields)
      {
        try
        {
          embededHtmlMigrator.MigrateField(field);
        }
        catch (System.Exception exp)
        {
          LogHelper.Error($"Embed HTML migration failed. Item Id:{item.ID};Field Id:{field.ID}", this, exp);
        }
        try
        {
          linksMigrator.MigrateField(field);
        }
        catch (System.Exception exp)
        {
          LogHelper.Error($"Links migration failed. Item Id:{item.ID};Field Id:{field.ID}", this, exp);
        }
      }
    }

    protected virtual IEnumerable<Item> GetItems(Item rootItem, bool isDeep)
    {
      // The root is always yielded first; descendants follow only when isDeep is true.
      yield return rootItem;
      if (isDeep)
      {
        foreach (var item in rootItem.GetDescendants(ChildListOptions.AllowReuse))
        {
          yield return item;
        }
      }
    }
  }
}
