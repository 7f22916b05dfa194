/*
 * Item tree walkers. One streams all descendants in fixed-size batches, the other streams only
 * items with a rich text field. Both visit a child before its subtree and read children ignoring
 * security.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Collections;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;

namespace Sitecore.Video.Brightcove.Common
{
  public static class ItemExtensions
  {
    #region Methods
    public static IEnumerable<IEnumerable<Item>> GetSlicedDescendants(this Item item, int size, List<Item> collection = null)
    {
      // A passed-in collection becomes the first batch, and its existing items count toward size.
      // Math.Max keeps the capacity from going negative.
      List<Item> list = collection ?? new List<Item>(Math.Max(size, 0));
      foreach (Item child in item.GetDescendants())
      {
        list.Add(child);
        if (list.Count >= size)
        {
          yield return list;
          // A fresh list after each yield keeps batches already returned from changing. Example: 5
          // descendants with size 2 give batches of 2, 2 and 1; a size of 0 or less gives one item
          // per batch.
          list = new List<Item>(Math.Max(size, 0));
        }
      }

      if (list.Count > 0)
        yield return list;
    }

    private static IEnumerable<Item> GetDescendants(this Item item)
    {
      var children = item.GetChildren(ChildListOptions.IgnoreSecurity);
      foreach (Item child in children)
      {
        yield return child;

        foreach (Item grandChild in child.GetDescendants())
          yield return grandChild;
      }
    }

    public static IEnumerable<Item> GetRteDescendants(this Item item)
    {
      var children = item.GetChildren(ChildListOptions.IgnoreSecurity);
      foreach (Item child in children)
      {
        FieldCollection itemFields = child.Fields;
        if (itemFields.Any(field => field.Type.Equals("rich text", StringComparison.OrdinalIgnoreCase)))
        {
          yield return child;
        }

        // Recursion goes into every child, so a match can sit below a parent without rich text
        // fields.
        foreach (Item grandChild in child.GetRteDescendants())
          yield return grandChild;
      }
    }
    #endregion
  }
}
