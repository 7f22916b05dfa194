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
			// The try wraps the whole loop, so one failing account stops the accounts after it.
			// The error is logged at Info level and not rethrown.
			try
			{
				var accounts = AccountHelper.GetAccountItems(null);
				foreach(Item account in accounts)
				{
					var args = new ContentManagingArgs(account.ID, account[Templates.Account.ApiKey], account[Templates.Account.ApiSecret])
					{
						AccountItem = account,
						ProcessName = "Synchronization"
					};
					ContentManagingPipeline.Run(args);
				}
			}
			catch(Exception ex)
			{
				Log.Info("OoyalaModule *** Sitecore.Ooyala.Pipelines.ContentManaging.RunSync() method failed. An exception is: " + ex.Message, this);
			}
        }
    }
}
