/*
 * Base for account helpers: Account is rebuilt on every read from AccountItem's Api Key and Api
 * Secret, or from empty strings when no item is set.
 */
using Sitecore.Data.Items;
using Sitecore.Ooyala.Provider.Logic;

namespace Sitecore.Ooyala.Manager.AccountManagers
{
  public abstract class ContentManager
  {
    public Item AccountItem { get; set; }

    public Account Account {
      get
	  {
        return AccountItem == null ? new Account(string.Empty, string.Empty) : new Account(AccountItem["Api Key"], AccountItem["Api Secret"]);
      }
    }
  }
}
