namespace Sitecore.MediaFramework.Brightcove.Migration
{
  using System;
  using System.Collections.Generic;
  using System.Configuration.Provider;

  using Brightcove.Migration.Migrators;
  using Data.Fields;
  using Data.Items;
  using Integration.Common.Extensions;
  using Media;
  using Media.Configuration;

  using MediaFramework.Diagnostics;

  using Sitecore.Collections;

  using Constants = Sitecore.MediaFramework.Brightcove.Migration.Constants;

  /// <summary>
  /// Runs every migrator over each item and its fields, logging failures so one bad item or field
  /// does not stop the rest.
  /// </summary>
  public class MigrationProvider : ProviderBase
  {
    /// <summary>
    /// The embeded HTML migrator
    /// </summary>
    private readonly EmbededHtmlMigrator embededHtmlMigrator = new EmbededHtmlMigrator();

    /// <summary>
    /// The insert link migrator
    /// </summary>
    private readonly InsertLinkMigrator insertLinkMigrator = new InsertLinkMigrator();

    /// <summary>
    /// The renderings migrator
    /// </summary>
    private readonly RenderingsMigrator renderingsMigrator = new RenderingsMigrator();

    /// <summary>
    /// The links migrator
    /// </summary>
    private readonly LinksMigrator linksMigrator = new LinksMigrator();

    /// <summary>
    /// Migrates items under specified root
    /// </summary>
    /// <param name="isDeep">
    /// if set to <c>true</c> migrates all descendants of specified root.
    /// </param>
    public virtual void MigrateContent(Item rootitem, bool isDeep)
    {
      // Each item is isolated: an exception is logged and the loop continues with the next item.
      foreach (var item in GetItems(rootitem, isDeep))
      {
        try
        {
          MigrateItem(item);
        }
        catch (Exception ex)
        {
          LogHelper.Error("Migration process failed.", this, ex);
        }
      }
    }

    /// <summary>
    /// Migrates the item.
    /// </summary>
    /// <param name="item">
    /// The item.
    /// </param>
    protected virtual void MigrateItem(Item item)
    {
      try
      {
        // Renderings run first and on their own, so a layout failure still lets the field-level
        // migrators run.
        this.renderingsMigrator.MigrateField(item.Fields["__Renderings"]);
      }
      catch (Exception ex)
      {
        LogHelper.Error("Rendering migration failed. Item Id:" + item.ID, this, ex);
      }


      // The three migrators run in this fixed order on each field, each with its own try, so a
      // failure in one does not skip the others.
      foreach (Field field in item.Fields)
      {
        try
        {
          this.embededHtmlMigrator.MigrateField(field);
        }
        catch (Exception ex)
        {
          LogHelper.Error(
            "Embed HTML migration failed. Item Id:" + item.ID + ";" + "Field Id:" + field.ID,
            this,
            ex);
        }

        try
        {
          this.insertLinkMigrator.MigrateField(field);
        }
        catch (Exception ex)
        {
          LogHelper.Error(
            "Insert link migration failed. Item Id:" + item.ID + ";" + "Field Id:" + field.ID,
            this,
            ex);
        }

        try
        {
          this.linksMigrator.MigrateField(field);
        }
        catch (Exception ex)
        {
          LogHelper.Error(
            "Links migration failed. Item Id:" + item.ID + ";" + "Field Id:" + field.ID,
            this,
            ex);
        }
      }
    }


    /// <summary>
    /// Gets the items.
    /// </summary>
    /// <param name="rootItem">The root item.</param>
    /// <param name="isDeep">It is need to include descendants</param>
    /// <returns>Collection of items</returns>
    protected virtual IEnumerable<Item> GetItems(Item rootItem, bool isDeep)
    {
      // The root is always yielded first, whether or not isDeep is set.
      yield return rootItem;

      if (isDeep)
      {
        // Descendants come lazily in unsorted order; items edited during the loop can be revisited
        // through this enumeration.
        foreach (Item descendant in rootItem.GetDescendants(ChildListOptions.SkipSorting))
        {
          yield return descendant;
        }
      }
    }
  }
}
