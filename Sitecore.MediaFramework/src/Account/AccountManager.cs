namespace Sitecore.MediaFramework.Account
{
  using Sitecore.Data;
  using Sitecore.Data.Items;

  /// <summary>
  /// Finds the accounts: each service account is an item directly below the accounts root, and
  /// holds that account's media, players and labels.
  /// </summary>
  public static class AccountManager
  {
    public static Item GetAccountsRoot(Database database)
    {
      return database.GetItem(ItemIDs.AccountsRoot);
    }

    /// <summary>
    /// The account that holds the item (the item itself when it is an account), or null when the
    /// item is not below the accounts root.
    /// </summary>
    public static Item GetAccountItemForDescendant(Item item)
    {
      for (Item current = item; current != null; current = current.Parent)
      {
        if (current.ParentID == ItemIDs.AccountsRoot)
        {
          return current;
        }
      }

      return null;
    }
  }
}
