/*
 * Synchronizes every account found under the default root on a background thread. Each account's
 * manager runs its load-sync as a sync operation, and then the account item is reloaded. The
 * thread is kept in a static field, so all SyncManager instances share it.
 */
using Sitecore.Diagnostics;
using System;
using System.Threading;
using Sitecore.Ooyala.Manager.Enums;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.SecurityModel;

namespace Sitecore.Ooyala.Manager.AccountManagers
{
  public class SyncManager
  {
    static Thread syncThread;
    public void RunSyncByComparingAllContentInThread()
    {
      try
      {
        using (new SecurityDisabler())
        {
          // A new thread starts only when none exists or the previous one has stopped or aborted.
          // In any other state the call returns without starting a second run.
          if (syncThread != null && syncThread.ThreadState != ThreadState.Stopped && syncThread.ThreadState != ThreadState.Aborted)
            return;
          else 
          {
            syncThread = new Thread(RunSyncByComparingAllContent);
            syncThread.Start();
          }
        }
      }
      catch (Exception ex) 
      {
        Log.Info("SyncManager failed: " + ex.Message, this);
      }
    }

    public void RunSyncByComparingAllContent()
    {
      Log.Info(string.Format("RunSyncByComparingAllContent has been started"), this);
      try
      {
        // A null root makes the helper use its fixed path. If the helper returns null, the foreach
        // throws and the catch below logs it.
        var sitecoreAccountItems = AccountHelper.GetAccountItems(null);
        int i = 0;
        foreach (var accountItem in sitecoreAccountItems)
        {
          i++;
          var accountManager = OoyalaManager.Instance.GetAccountManager(accountItem);
          if (accountManager != null)
          {
            accountManager.AccountLoadSyncManager.LoadSyncExecution(LoadSyncExecution.AsSyncOperation);
            accountItem.Reload();
          }
          else
          {
            Log.Info(string.Format("RunSyncByComparingAllContent failed for one accountItem: {0}. An exception is: AccountManager is null", accountItem.Name), this);
          }
        }
        Log.Info(string.Format("RunSyncByComparingAllContent finished. Account number is : {0}", i), this);
      }
      catch (Exception ex)
      {
        Log.Info("RunSyncByComparingAllContent failed. An exception is: " + ex.Message, this);
      }
    }
  }
}
