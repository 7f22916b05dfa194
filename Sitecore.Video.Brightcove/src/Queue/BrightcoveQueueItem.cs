/*
 * Holds one serializable queue entry: an action, a publisher id and a database name, plus a
 * template id, an item id and field values when the full constructor is used. Ids are kept as
 * strings and the database only by name.
 */
using System;
using System.Collections.Generic;
using Sitecore.Data.Items;
using Sitecore.Data;

namespace Sitecore.Video.Brightcove.Queue
{
    [Serializable]
    public class BrightcoveQueueItem
    {
        public VideoQueueActions Action;
        public long PublisherId;
        public string TemplateID;
        public string ItemID;
        public string DatabaseName;
        /// <summary>
        /// No constructor sets this, so it stays null until assigned afterwards.
        /// </summary>
        public string QueueId { get; set; }

        /// <summary>
        /// Starts as an empty list, but the full constructor replaces it with the list it is given,
        /// which may be null.
        /// </summary>
        public List<BrightcoveQueueField> Fields = new List<BrightcoveQueueField>();

        /// <summary>
        /// Code outside the class can only create an entry through a constructor that sets the
        /// action and the database name.
        /// </summary>
        private BrightcoveQueueItem() { }

        public BrightcoveQueueItem(VideoQueueActions action, Entities.Items.AccountItem accountItem)
        {
            this.Action = action;
            this.PublisherId = accountItem.PublisherId;
            // Only the database name is stored, not the Database object.
            this.DatabaseName = accountItem.Database.Name;
        }

        public BrightcoveQueueItem(VideoQueueActions action, long publisherId, Database database)
        {
            this.Action = action;
            this.PublisherId = publisherId;
            this.DatabaseName = database.Name;
        }

        public BrightcoveQueueItem(VideoQueueActions action, long publisherId, ID templateID, ID itemID, Database database, List<BrightcoveQueueField> fields)
        {
            this.Action = action;
            this.PublisherId = publisherId;
            // The two shorter constructors leave TemplateID and ItemID null.
            this.TemplateID = templateID.ToString();
            this.ItemID = itemID.ToString();
            this.DatabaseName = database.Name;
            this.Fields = fields;
        }

    }
}
