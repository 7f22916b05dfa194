using System.Collections.Generic;

namespace Sitecore.Video.Brightcove.Entities.Items.Container
{
  using Sitecore.Data.Items;

  /// <summary>
  /// Used to return the results of updating Sitecore based upon a collection of data
  /// </summary>
  /// <typeparam name="T">Brightcove Item Type</typeparam>
  public class UpdateInsertPair<T>
  {
      /// <summary>
      /// Items created by an import go here; items that already existed and were changed go in
      /// UpdatedItems.
      /// </summary>
      public List<T> NewItems = new List<T>();
      public List<T> UpdatedItems = new List<T>();
  }
}
