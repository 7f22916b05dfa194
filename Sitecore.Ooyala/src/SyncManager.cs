using System;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.Pipelines.ContentManaging;
using Sitecore.Data.Items;

namespace Sitecore.Ooyala
{
    public class SyncManager
    {
        /// <summary>
        /// Runs the content-managing pipeline once per account, using that account's API key and
        /// secret.
        /// </summary>
        public void RunSync()
        {
			// The try wraps each account, so one failing account does not stop the accounts after it.
			// The error is logged at Error level with the exception and not rethrown.
			var accounts = AccountHelper.GetAccountItems(null);
			if (accounts == null)
			{
				return;
			}

			foreach(Item account in accounts)
			{
				try
				{
					var args = new ContentManagingArgs(account.ID, account[Templates.Account.ApiKey], account[Templates.Account.ApiSecret])
					{
						AccountItem = account,
						ProcessName = "Synchronization"
					};
					ContentManagingPipeline.Run(args);
				}
				catch(Exception ex)
				{
					Log.Error("OoyalaModule *** Sitecore.Ooyala.Pipelines.ContentManaging.RunSync() method failed for account " + account.ID + ". An exception is: " + ex.Message, ex, this);
				}
			}
        }
    }
}
