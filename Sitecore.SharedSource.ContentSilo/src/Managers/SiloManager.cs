/*
 * Extension and helper methods behind the silo feature. Items of configured silo templates live
 * under a section, which is an item with a container template, inside folders named from the
 * leading characters of their short ID. Each item gets a URL stored in the ID table under one key.
 * Registration writes that table, while the request resolver and the UI read it. The batch methods
 * walk a subtree to move items or rewrite URLs, with security disabled only inside those walks.
 */
using System;
using System.Linq;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.IDTables;
using Sitecore.Data.Items;
using Sitecore.Data.Managers;
using Sitecore.Data.Templates;
using Sitecore.Diagnostics;
using Sitecore.SecurityModel;
using Sitecore.StringExtensions;

namespace Sitecore.SharedSource.ContentSilo.Managers
{
  public static class SiloManager
  {
    #region Public properties
    /// <summary>
    /// Prefix under which every silo URL entry is stored in the ID table.
    /// </summary>
    public static string IdTableKey
    {
      get { return "SiloResolver"; }
    }
    #endregion

    #region Public methods
    public static string ComposeSiloUrl(this Item item)
    {
      Assert.IsNotNull(item, "Item cannot be null");

      // Example: an item "Red Shoe" whose section is "Products" gives "/products/red shoe".
      return "/{0}/{1}".FormatWith(GetParentSection(item).Name.ToLower(), item.Name.ToLowerInvariant());
    }

    public static bool ContainerSupported(ID templateId, Database database)
    {
      var template = TemplateManager.GetTemplate(templateId, database);

      // True when the template equals or inherits from any configured container template.
      return Config.SupportedContainerTemplates.Any(template.DescendsFromOrEquals);
    }

    public static void DeleteUrl(this Item item)
    {
      Assert.IsNotNull(item, "Item cannot be null");

      // Removes all table entries for this item, so a following add leaves a single entry.
      IDTable.RemoveID(IdTableKey, item.ID);
    }

    public static Item EnsureItem(Item parent, string name)
    {
      Assert.IsNotNull(parent, "parent");
      Assert.IsNotNullOrEmpty(name, "name");

      // Reuses an existing child of that name, so repeated calls build each folder once.
      return parent.Axes.GetChild(name) ?? parent.Add(name, new TemplateID(Config.ContainerTemplateId));
    }

    public static Item GetContentSiloSettingsItem(Database db)
    {
      return db.GetItem(ID.Parse("{CDDA50D1-4526-4203-ABA7-053174821EF2}"));
    }

    public static Item GetNewDestination(ID newId, Item originalDestination)
    {
      Assert.IsTrue(!ID.IsNullOrEmpty(newId), "NewID cannot be empty");
      Assert.IsNotNull(originalDestination, "Original destination cannot be null");

      var chars = newId.ToShortID().ToString().ToCharArray();
      var levelCount = Config.LevelCount;
      var counter = 0;
      Item destination = originalDestination;

      // Example: with LevelCount 3 and a short ID starting "4A7", folders 4, A and 7 are found or
      // created in turn under the destination, and folder 7 is returned. A LevelCount of zero or
      // less runs no iteration and returns null.
      foreach (var c in chars.Take(levelCount))
      {
        destination = EnsureItem(destination, c.ToString());

        if (counter == (levelCount - 1))
        {
          return destination;
        }

        counter++;
      }

      return null;
    }

    public static Item GetParentSection(this Item item)
    {
      // An item directly under the root is its own section, which ends the recursion.
      if (item.ParentID.Equals(ItemIDs.RootID))
      {
        return item;
      }

      // The nearest ancestor with a container template is the section.
      if (ContainerSupported(item.Parent.TemplateID, item.Database))
      {
        return item.Parent;
      }

      return GetParentSection(item.Parent);
    }

    public static Item GetSiloItem(string filePath)
    {
      Assert.IsNotNullOrEmpty(filePath, "file path cannot be empty");

      var itemId = GetSiloItemId(filePath);

      // The lookup uses the context database, so the caller needs one set.
      return ID.IsNullOrEmpty(itemId) ? null : Context.Database.GetItem(itemId);
    }

    public static ID GetSiloItemId(string filePath)
    {
      var idTableEntry = IDTable.GetID(IdTableKey, filePath);

      // A missing or empty entry becomes ID.Null.
      return idTableEntry == null || ID.IsNullOrEmpty(idTableEntry.ID) ? ID.Null : idTableEntry.ID;
    }

    public static string GetSiloUrl(this Item item)
    {
      Assert.IsNotNull(item, "Item cannot be null");

      var idEntry = IDTable.GetKeys(IdTableKey, item.ID).FirstOrDefault();

      // Falls back to the composed URL when nothing is registered, without storing it.
      return idEntry != null ? idEntry.Key : ComposeSiloUrl(item);
    }

    public static string GetSiloUrl(this Item item, ref bool isManuallySet)
    {
      Assert.IsNotNull(item, "Item cannot be null");

      var idEntry = IDTable.GetKeys(IdTableKey, item.ID).FirstOrDefault();

      if (idEntry == null)
      {
        // Unlike the overload above, there is no fallback: an unregistered item returns an empty
        // URL.
        return string.Empty;
      }

      // CustomData holds "True" for URLs set by hand. The flag is only ever set here, so callers
      // must start it at false.
      if (idEntry.CustomData == bool.TrueString)
      {
        isManuallySet = true;
      }

      return idEntry.Key;
    }

    public static bool IsSiloHostItem(this Item item)
    {
      return !item.Name.Equals("__Standard Values") && ContainerSupported(item.TemplateID, item.Database);
     }

    public static bool IsSiloItem(this Item item)
    {
      return !item.Name.Equals("__Standard Values") && IsSiloItem(item.TemplateID, item.Database);
    }

    public static bool IsSiloItem(ID templateId, Database database)
    {
     // Only the template ID is checked, and only for an exact match; inherited templates do not
     // count.
     return Config.SupportedItemTemplates.Contains(templateId);
    }

    public static void ProcessSilo(string startPath, string database)
    {
      var db = Factory.GetDatabase(database);

      if (db != null)
      {
        // Reads and moves run with security disabled so item permissions do not stop the batch.
        using (new SecurityDisabler())
        {
          var item = db.GetItem(startPath);

          if (item != null)
          {
            foreach (var child in item.Axes.GetDescendants())
            {
              ProcessSiloItem(child);
            }
          }
        }
      }
    }


    public static void ProcessSiloItem(Item item)
    {
      if (IsSiloItem(item))
      {
        var targetParent = GetNewDestination(item.ID, GetParentSection(item));

        // Items already in their target folder are left where they are.
        if (!targetParent.Uri.Equals(item.Parent.Uri))
        {
          item.MoveTo(targetParent);
        }
      }
    }

    public static void ProcessSiloItemUrl(Item item)
    {
      if (IsSiloItem(item))
      {
        RegisterUrl(item);
      }
    }

    public static void ProcessUrls(string startPath, string database)
    {
      var db = Factory.GetDatabase(database);

      if (db != null)
      {
        using (new SecurityDisabler())
        {
          var item = db.GetItem(startPath);

          if (item != null)
          {
            foreach (var child in item.Axes.GetDescendants())
            {
              ProcessSiloItemUrl(child);
            }
          }
        }
      }
    }

    public static string RegisterUrl(this Item item)
    {
      Assert.IsNotNull(item, "Item cannot be null");

      // Clearing first replaces any manual URL with the composed one, flagged False.
      DeleteUrl(item);

      var value = ComposeSiloUrl(item);
      var parent = GetParentSection(item);

      if (!value.IsNullOrEmpty() && parent != null)
      {
        IDTable.Add(IdTableKey, value, item.ID, parent.ID, bool.FalseString);
      }

      return value;
    }

    public static void RegisterUrl(this Item item, string manualUrl)
    {
      Assert.IsNotNull(item, "Item cannot be null");
      Assert.IsNotNullOrEmpty(manualUrl, "Manual URL cannot be empty");

      DeleteUrl(item);

      var parent = GetParentSection(item);

      if (parent != null)
      {
        // Flagged True so the content editor reports the URL as manually set.
        IDTable.Add(IdTableKey, manualUrl, item.ID, parent.ID, bool.TrueString);
      }
    }

    public static bool SiloUrlExists(string url)
    {
      Assert.IsNotNullOrEmpty(url, "URL cannot be empty");

      // The comparison is case-insensitive over every registered key, so "/A/b" and "/a/b"
      // collide.
      return IDTable.GetKeys(IdTableKey).Where(e => e.Key.Equals(url, StringComparison.InvariantCultureIgnoreCase)).Count() > 0;
    }
    #endregion
  }
}
