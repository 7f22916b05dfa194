/*
 * Keeps silo URLs in step with item changes by listening to item save and delete events on a
 * configured set of Sitecore databases. The constructor parses the database list, Initialize
 * attaches both handlers to each database, and the handlers pass silo items to SiloManager: a
 * deleted item's URL is removed, and a saved item's URL is registered unless it was set manually.
 */
#region

using System.Collections.Generic;

using Sitecore.Configuration;
using Sitecore.Data.Engines.DataCommands;
using Sitecore.Data.Events;
using Sitecore.Diagnostics;
using Sitecore.Events.Hooks;
using Sitecore.SharedSource.ContentSilo.Managers;
using Sitecore.SharedSource.ContentSilo.Utilities;
using Sitecore.StringExtensions;

#endregion

namespace Sitecore.SharedSource.ContentSilo.Hooks
{
    #region

    #endregion

    // ReSharper disable once InconsistentNaming
    public class ContentSiloHook : IHook
    {
        #region Public methods

        public ContentSiloHook(string databases)
        {
            this.Databases = Parser.ParseString(databases);
        }

        #region Protected methods

        protected virtual void DataEngine_DeleteItem(
            object sender, ExecutedEventArgs<DeleteItemCommand> e)
        {
            var item = e.Command.Item;

            if (SiloManager.IsSiloItem(item))
            {
                SiloManager.DeleteUrl(item);
            }
        }

        protected virtual void DataEngine_SavedItem(
            object sender, ExecutedEventArgs<SaveItemCommand> e)
        {
            var item = e.Command.Item;
            var isManuallySet = false;

            if (SiloManager.IsSiloItem(item))
            {
                // Used here for the isManuallySet flag it sets, so a manually set URL is not
                // overwritten by re-registering.
                SiloManager.GetSiloUrl(item, ref isManuallySet);

                if (!isManuallySet)
                {
                    SiloManager.RegisterUrl(item);
                }
            }
        }

        /// <summary>
        /// Each call adds the handlers again, so a second call would make every event run them
        /// twice.
        /// </summary>
        public void Initialize()
        {
            foreach (var databaseName in this.Databases)
            {
                this.MapDatabase(databaseName);
            }
        }

        protected virtual void MapDatabase(string databaseName)
        {
            // An unknown database name yields null and is skipped without a log entry.
            var database = Factory.GetDatabase(databaseName);

            if (database != null)
            {
                database.DataManager.DataEngine.SavedItem += this.DataEngine_SavedItem;
                database.DataManager.DataEngine.DeletedItem += this.DataEngine_DeleteItem;
                // Logs the whole configured list, once for each database that was found.
                Log.Info("ContentSilo Hook initialized. Databases: {0}".FormatWith(string.Join(", ", this.Databases)), this);
            }
        }
        #endregion

        #region Properties

        public IEnumerable<string> Databases { get; set; }
        #endregion

        #endregion
    }
}
