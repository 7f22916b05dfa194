/*
 * Runs either a full load or a synchronization of one account item's labels, media content and
 * players, and records progress in a shared status object that callers can poll through
 * LoadSyncStatus. Loaders and sync executers are created lazily on first use. Each one's status
 * event is wired to a handler that copies the message into LoadSyncStatus.Action, so every message
 * becomes a timestamped entry in LoadSyncStatus.Log. A static lock lets only one load or sync run
 * at a time across all instances, and any exception ends the run with status Finished.
 */
namespace Sitecore.Ooyala.Manager.AccountManagers
{
    using System;
    using System.Collections.Generic;
    using Sitecore.Data;
    using Sitecore.Data.Items;
    using Sitecore.Diagnostics;
    using Sitecore.Ooyala.Manager.AccountManagers.Labels;
    using Sitecore.Ooyala.Manager.AccountManagers.MediaContent;
    using Sitecore.Ooyala.Manager.AccountManagers.MediaPalayers;
    using Sitecore.Ooyala.Manager.Enums;
    using Sitecore.Ooyala.Manager.Helpers;
    using Sitecore.Ooyala.Provider.Logic.MediaObjects;
    using Sitecore.SecurityModel;
    public class LoadSyncManager : ContentManager
    {
        /// <summary>
        /// Static, so it is shared by every LoadSyncManager: a load on one account blocks a load or
        /// sync on any other account in the same process until it finishes.
        /// </summary>
        private static object locker = new object();

        private SyncAssetsExecuter syncContentExecuter;
        private SyncMediaPlayersExecuter syncMediaPlayersExecuter;
        private SyncLabelsExecuter syncLabelsExecuter;

        private AssetLoader contentLoader;
        private MediaPlayerLoader mediaPlayerLoader;
        private LabelsLoader labelsLoader;

        private Logs loadSyncStatus;
        /// <summary>
        /// Initializes a new instance of the LoadSyncManager class.
        /// </summary>
        /// <param name="accountItem">Sitecore.Ooyala account item</param>
        public LoadSyncManager(Item accountItem)
        {
            AccountItem = accountItem;
            LoadSyncStatus = new Logs();
        }

        public Logs LoadSyncStatus
        {
            get
            {
                return loadSyncStatus;
            }

            protected set
            {
                loadSyncStatus = value;
            }
        }

        /// <summary>
        /// Each lazy property subscribes its handler only when it creates the object, so repeated
        /// access never adds a second subscription to the same loader or executer.
        /// </summary>
        private AssetLoader ContentLoader
        {
            get
            {
                if (contentLoader == null)
                {
                    contentLoader = new AssetLoader(AccountItem);
                    contentLoader.OnLoadStatusChanged += ContentLoaderOnLoadStatusChanged;
                }

                return contentLoader;
            }
        }

        private MediaPlayerLoader MediaPlayerLoader
        {
            get
            {
                if (mediaPlayerLoader == null)
                {
                    mediaPlayerLoader = new MediaPlayerLoader(AccountItem);
                    mediaPlayerLoader.OnLoadStatusChanged += MediaPlayerLoaderOnLoadStatusChanged;
                }

                return mediaPlayerLoader;
            }
        }

        private LabelsLoader LabelsLoader
        {
            get
            {
                if (labelsLoader == null)
                {
                    labelsLoader = new LabelsLoader(AccountItem);
                    labelsLoader.OnLoadStatusChanged += LabelsLoaderOnLoadStatusChanged;
                }

                return labelsLoader;
            }
        }

        private SyncAssetsExecuter SyncContentExecuter
        {
            get
            {
                if (syncContentExecuter == null)
                {
                    syncContentExecuter = new SyncAssetsExecuter(AccountItem);
                    syncContentExecuter.OnExetuteStatusChanged += SyncContentOnExetuteStatusChanged;
                }

                return syncContentExecuter;
            }
        }

        private SyncMediaPlayersExecuter SyncMediaPlayersExecuter
        {
            get
            {
                if (syncMediaPlayersExecuter == null)
                {
                    syncMediaPlayersExecuter = new SyncMediaPlayersExecuter(AccountItem);
                    syncMediaPlayersExecuter.OnExetuteStatusChanged += SyncMediaPlayersOnExetuteStatusChanged;
                }

                return syncMediaPlayersExecuter;
            }
        }

        private SyncLabelsExecuter SyncLabelsExecuter
        {
            get
            {
                if (syncLabelsExecuter == null)
                {
                    syncLabelsExecuter = new SyncLabelsExecuter(AccountItem);
                    syncLabelsExecuter.OnExetuteStatusChanged += SyncLabelsOnExetuteStatusChanged;
                }

                return syncLabelsExecuter;
            }
        }

        /// <summary>
        /// Runs the load operation when the first parameter names it
        /// </summary>
        /// <param name="types">object[] parameters, the first one names the LoadSyncExecution type</param>
        public void LoadSyncExecution2(params object[] types)
        {
            // An empty argument list does nothing; a null first element would throw here, outside
            // the try in LoadSyncExecution.
            if (types.Length == 0)
            {
                return;
            }

            var type = types[0];
            // Matches by substring of the first argument's text, so both the enum value and a
            // string containing "AsLoadOperation" start a load; anything else is ignored and no
            // sync is run.
            if (type.ToString().Contains(Enums.LoadSyncExecution.AsLoadOperation.ToString()))
            {
                LoadSyncExecution(Enums.LoadSyncExecution.AsLoadOperation);
            }
        }

        /// <summary>
        /// Load or Synchronize accounts data
        /// </summary>
        /// <param name="type">LoadSyncExecution enum</param>
        public void LoadSyncExecution(LoadSyncExecution type)
        {
            try 
            {
                // The catch below sits outside the lock, so the lock is already released when a
                // failure is recorded.
                lock (locker)
                {
                    if (type == Enums.LoadSyncExecution.AsLoadOperation)
                    {
                        // The Action setter ignores empty strings, so this leaves the previous
                        // action text in place; only Log.Clear resets the history.
                        LoadSyncStatus.Action = string.Empty;
                        LoadSyncStatus.Log.Clear();
                        LoadSyncStatus.LoadStatus = LoadStatus.InProcess;

                        // With a null AccountItem nothing is loaded and the status stays
                        // InProcess, since Finished is set only inside this block.
                        if (AccountItem != null)
                        {
                            Log.Info("AccountContentLoader has been started successfully: for accont " + AccountItem.Name, new object());
                            if (AccountItem.HasChildren)
                            {
                                // Every existing child of the account is removed before reloading,
                                // so a load rebuilds the account's subtree from nothing.
                                using (new SecurityDisabler())
                                {
                                    AccountItem.DeleteChildren();
                                }

                                Log.Info("AccountContentLoader is working:  Account child items was deleted", new object());
                            }

                            // Labels, then content, then players; each loader's status messages
                            // reach the log through the handlers below.
                            LabelsLoader.Load();
                            ContentLoader.Load();
                            MediaPlayerLoader.Load();

                            loadSyncStatus.Action = "Loading is Complete!";
                            LoadSyncStatus.LoadStatus = LoadStatus.Finished;
                        }

                        return;
                    }

                    // Any value other than AsLoadOperation falls through to a synchronization of
                    // the existing items.
                    LoadSyncStatus.Action = string.Empty;
                    LoadSyncStatus.Log.Clear();
                    LoadSyncStatus.LoadStatus = LoadStatus.InProcess;
                    // The sync order is content, players, labels, which is not the load order.
                    SyncContentExecuter.Synchronize();
                    SyncMediaPlayersExecuter.Synchronize();
                    SyncLabelsExecuter.Synchronize();

                    loadSyncStatus.Action = "Ooyala - Sitecore Synchronization is Complete!";
                    LoadSyncStatus.LoadStatus = LoadStatus.Finished;
                }
            }
            catch (Exception ex)
            {
                // After a failure the status reports Finished and the last action carries the
                // error message; the details also go to the log.
                LoadSyncStatus.Action = "LoadSyncExecution failed: " + ex.Message;
                LoadSyncStatus.LoadStatus = LoadStatus.Finished;
                Log.Error("LoadSyncExecution failed " + ex.Message, ex, this);               
            }
        }

        /// <summary>
        /// All six handlers do the same thing: forward the message so the Action setter stores it
        /// and appends it to the log.
        /// </summary>
        private void MediaPlayerLoaderOnLoadStatusChanged(string message)
        {
            LoadSyncStatus.Action = message;
        }

        private void ContentLoaderOnLoadStatusChanged(string message)
        {
            LoadSyncStatus.Action = message;
        }

        private void LabelsLoaderOnLoadStatusChanged(string message)
        {
            LoadSyncStatus.Action = message;
        }

        private void SyncContentOnExetuteStatusChanged(string message)
        {
            LoadSyncStatus.Action = message;
        }

        private void SyncMediaPlayersOnExetuteStatusChanged(string message)
        {
            LoadSyncStatus.Action = message;
        }

        private void SyncLabelsOnExetuteStatusChanged(string message)
        {
            LoadSyncStatus.Action = message;
        }

        /// <summary>
        /// InProcess is the first member, so default(LoadStatus) is InProcess rather than New.
        /// </summary>
        public enum LoadStatus
        {
            InProcess,

            New,

            Finished
        } 

        public class Logs
        {
            private string action;
            /// <summary>
            /// Set explicitly to New because the enum default would otherwise be InProcess.
            /// </summary>
            private LoadStatus loadStatus = LoadStatus.New;

            public Logs()
            {
                Log = new List<Action>();
            }

            public LoadStatus LoadStatus
            {
                get
                {
                    return loadStatus;
                }

                set
                {
                    loadStatus = value;
                }
            }

            public string Action
            {
                get
                {
                    return action;
                }

                set
                {
                    // Null or empty values are dropped, so Action keeps its last real message and
                    // the log gains no empty entries.
                    if (string.IsNullOrEmpty(value))
                    {
                        return;
                    }

                    action = value;
                    Log.Add(new Action{ Value = value });
                }
            }               

            public List<Action> Log
            {
                get;
                set;
            }
        }

        /// <summary>
        /// A value type holding one log entry: the message and the local time it was set.
        /// </summary>
        public struct Action
        {
            private string action;
            public DateTime DateTime
            {
                get;
                private set;
            }

            public string Value
            {
                get
                {
                    return action;
                }

                set
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        return;
                    }

                    // The timestamp is taken only when a non-empty value is assigned; a default
                    // Action has a null value and DateTime.MinValue.
                    DateTime = DateTime.Now;
                    action = value;
                }
            }
        } 
    }
}
