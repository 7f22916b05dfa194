/*
 * Finds account-related items in the Sitecore tree by template. It returns the account or media
 * content ancestor of a media item, a direct child of an account picked by template name or ID, or
 * every account item below a root.
 */
using Sitecore.Data;
using Sitecore.Data.Items;
using System.Linq;
using System.Collections.Generic;
using Sitecore.Diagnostics;

namespace Sitecore.Ooyala.Manager.Helpers
{
  public class AccountHelper : Helper
  {
    private static object locker = new object();

    #region Public methods

    #region Accounts

    public static Item GetAccountItem(Item mediaElementItem)
    {
      // Returns the first ancestor with the account template, in the order GetAncestors yields
      // them, or null when none has it.
      return mediaElementItem.Axes.GetAncestors().Where(ac => ac.Template.FullName == Constants.OoyalaConstants.AccountTemplateFullName).FirstOrDefault();
    }

    public static Item GetRootItem(Item mediaElementItem)
    {
      return mediaElementItem.Axes.GetAncestors().Where(ac => ac.Template.FullName == Constants.OoyalaConstants.MediaContentTemplateFullName).FirstOrDefault();
    }

    public static Item GetAccountRootItem(Item accountItem, string templateName)
    {
      if (accountItem == null)
        return null;
      // This overload compares template full names as strings, while the one below compares
      // template IDs.
      foreach (Item item in accountItem.Children)
      {
        if (item.Template.FullName == templateName)
          return item;
      }
      return null;
    }

    /// <summary>
    /// Returns the first direct child of the given template, or null when accountItem is null or
    /// has no such child.
    /// </summary>
    public static Item GetAccountRootItem(Item accountItem, ID templateId)
    {
      if (accountItem == null)
        return null;
      return accountItem.Children.FirstOrDefault(item => item.TemplateID == templateId);
    }
    #endregion

    #region AcountItems

    /// <summary>
    /// This function returns all accounts from Sitecore
    /// <returns>List<Item></returns>
    /// </summary>
    public static List<Item> GetAccountItems(Item rootItem)
    {
      
      // The shared lock lets one caller at a time build the list. A null rootItem is replaced by
      // the master database item at MediaItemPath. Any exception is logged and null is returned,
      // for example when that item is missing.
      lock (locker)
      {
        try
        {
          if (rootItem == null)
            rootItem = OoyalaManager.Instance.MasterDatabase.GetItem(Constants.OoyalaConstants.MediaItemPath);
          return rootItem.Axes.GetDescendants().Where(item => (item.Template.FullName == Constants.OoyalaConstants.AccountTemplateFullName)).ToList();
        }
        catch (System.Exception ex)
        {
          Log.Info(ex.Message, new object());
        }

        return null;
      }
    }
    #endregion
    #endregion

  }
}
