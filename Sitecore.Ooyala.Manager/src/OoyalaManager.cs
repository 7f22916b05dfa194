namespace Sitecore.Ooyala.Manager
{
    using System.Collections.Generic;

    using Sitecore.Data;
    using Sitecore.Data.Items;
    using Sitecore.Data.Managers;
    using Sitecore.Diagnostics;

    /// <summary>
    /// Root class for create and delete account manager
    /// </summary>
    public class OoyalaManager
    {
        /// <summary>
        /// singleton value 
        /// </summary>
        private static volatile OoyalaManager instance;
        
        /// <summary>
        /// Master database 
        /// </summary>
        private Database master;

        /// <summary>
        /// syncRoot object
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// Account manager factory
        /// </summary>
        private AccountManagerInitializer accountManagerInitializer;

        /// <summary>
        /// Prevents a default instance of the OoyalaManager class from being created.
        /// </summary>
        private OoyalaManager()
        {
            this.accountManagerInitializer = new AccountManagerInitializer();
            Log.Info("OoyalaManager was created", this);
        }

        /// <summary>
        /// Gets the Instance of the Ooyala manager
        /// </summary>
        public static OoyalaManager Instance
        {
            get
            {
                // Double-checked locking: the volatile field and the second null check inside the
                // lock make sure only one instance is ever created, even when several threads
                // arrive at once.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new OoyalaManager();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets the MasterDatabase Instance
        /// </summary>
        public Database MasterDatabase
        {
            get
            {
                // The master database is looked up on first use and then reused.
                return this.master ?? (this.master = Database.GetDatabase("master"));
            }
        }

        /// <summary>
        /// Method create account manager based on specified accountItemId
        /// </summary>
        /// <param name="accountItemId">Account item id</param>
        /// <returns>Account manager instance or null</returns>
        public AccountManager GetAccountManager(ID accountItemId)
        {
            return this.accountManagerInitializer.GetAccountManager(accountItemId);
        }

        /// <summary>
        /// Method create account manager based on specified sitecore Account Item
        /// </summary>
        /// <param name="accountItem"> Sitecore Account Item</param>
        /// <returns>Account manager instance or null</returns>
        public AccountManager GetAccountManager(Item accountItem)
        {
            if (Validators.AccountItemValidator.AccountParameterIsNullOrEmpty(accountItem))
            {
                return null;
            }

            return this.accountManagerInitializer.GetAccountManager(accountItem);
        }

        /// <summary>
        /// Method create dictionary with account manager based on existing accounts in Sitecore
        /// </summary>
        /// <returns>Dictionary of account managers</returns>
        public Dictionary<string, AccountManager> GetAllAccountManagers()
        {
            return this.accountManagerInitializer.GetAllAccountManagers();
        }

        /// <summary>
        /// Method remove account manager from cached table
        /// </summary>
        /// <param name="accountItem">Account item</param>
        /// <returns>True or false in case of remowing account</returns>
        public bool RemoveAccountManager(Item accountItem)
        {
            string apiKey = accountItem["Api Key"];
            // An account item without an Api Key is never removed and gives false.
            return string.IsNullOrEmpty(apiKey) ? false : this.accountManagerInitializer.RemoveAccountManager(apiKey);
        }

        /// <summary>
        /// Method remove account manager from cached table
        /// </summary>
        /// <param name="apiKey">Account token</param>
        /// <returns>True or false in case of remowing account</returns>
        public bool RemoveAccountManager(string apiKey)
        {
            if (string.IsNullOrEmpty(apiKey))
            {
                return false;
            }

            return this.accountManagerInitializer.RemoveAccountManager(apiKey);
        }
    }
}
