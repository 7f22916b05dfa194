using System;
using System.Collections.Generic;
using Sitecore.Data;
using Sitecore.Diagnostics;

namespace Sitecore.Ooyala.Manager
{
  /// <summary>
  /// Holds one AccountManager per API key, so two account items with the same key share a manager.
  /// </summary>
  public class AccountManagerInitializer
  {
    #region Private Fields

    /// <summary>
    /// The lock is static while the dictionary belongs to each instance, so all initializers
    /// serialize against each other even though their maps are separate.
    /// </summary>
    private static object locker = new object();

    private Dictionary<string, AccountManager> accountManagers;

    #endregion Private Fields

    #region Public Constructors
    /// <summary>
    /// AccountManagerInitializer Constructor
    /// </summary>
    public AccountManagerInitializer()
    {
      accountManagers = new Dictionary<string, AccountManager>();
    }

    #endregion Public Constructors

    #region Public Methods

    /// <summary>
    /// Return instance of AccountManager for the current AccountID
    /// Create an instance in case it is not exist
    /// </summary>
    /// <param name="accountID">AccountID</param>
    /// <returns>AccountManager</returns>
    public AccountManager GetAccountManager(ID accountID)
    {
      // Returns null when the ID does not resolve to an item in the master database; the miss is
      // only logged at info level.
      var currentAccountItem =  OoyalaManager.Instance.MasterDatabase.GetItem(accountID); 
      if (currentAccountItem != null){
        return GetAccountManager(currentAccountItem);
      }
      Log.Info("Manager Initialization failed cause Account Item ID was incorrect. Account Item was not found", this);
      return null;
    }

    /// <summary>
    /// Get Account Manager for a current Account Item
    /// </summary>
    /// <param name="accountItem">Account Item</param>
    /// <returns></returns>
    public AccountManager GetAccountManager(Sitecore.Data.Items.Item accountItem)
    {
      // Lookup and insert happen under one lock so two callers cannot both add the same key, which
      // would make Dictionary.Add throw.
      lock (locker)
      {
        var apiKey = accountItem["Api Key"];
        // An item without an API key never gets a manager and null is returned.
        if (string.IsNullOrEmpty(apiKey)) return null;
        AccountManager manager;
        if (accountManagers.ContainsKey(apiKey))
        {
          manager = accountManagers[apiKey];
          // When a different item carries the same key, the cached manager is repointed to it.
          // Helpers it has already created keep the item or credentials they were built with.
          if (manager.AccountItem.ID != accountItem.ID)
            manager.AccountItem =  accountItem;
        }
        else{
          var apiSecret = accountItem["Api Secret"];
          // The secret is only checked when a manager is first created; a cached manager is
          // returned even if the secret has since been cleared.
          if (string.IsNullOrEmpty(apiSecret)) return null;
          manager = new AccountManager(accountItem);
          accountManagers.Add(apiKey, manager);
          Log.Info("Manager Initialization was successfull", this);
        }
        return manager;
      }
    }

    /// <summary>
    /// Get all instances of AccountManagers
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, AccountManager> GetAllAccountManagers()
    {
      // This is the live dictionary, not a copy, and it is read outside the lock.
      return accountManagers;
    }

    /// <summary>
    /// Remove account manager by API Key
    /// </summary>
    /// <param name="apiKey"></param>
    /// <returns></returns>
    public bool RemoveAccountManager(string apiKey)
    {
      try{
        // Returns false when the key is absent; a null key makes Remove throw, which is caught and
        // also reported as false.
        return accountManagers.Remove(apiKey);
      }
      catch (Exception ex){
        Log.Info("RemoveAccountManager failed. An exception is: " + ex.Message, this);
        return false;
      }
    }
    #endregion Public Methods
  }
}
