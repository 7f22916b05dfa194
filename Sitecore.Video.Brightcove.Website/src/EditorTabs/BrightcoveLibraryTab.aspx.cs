/*
 * Lists every entry in the Brightcove sync queue as an HTML table that is rebuilt on each page
 * load. DoWork reads all entries from VideoQueueManager, GetQueueItemMarkup turns each into a row,
 * and DoWork wraps the rows in a table header or shows a message when the queue is empty.
 */
using System;
using System.IO;
using System.Text;
using System.Web.UI;
using Sitecore.Data;
using Sitecore.Video.Brightcove.Queue;

// ReSharper disable once CheckNamespace
namespace Sitecore.Video.Brightcove.Website.EditorTabs
{
    public class BrightcoveLibraryTab : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Literal ltlFiles;
        protected System.Web.UI.WebControls.Button btnRefresh;

        #region Methods

        /// <summary>
        /// A null entry gives null markup, which DoWork still appends as a blank line and counts.
        /// </summary>
        protected virtual string GetQueueItemMarkup(BrightcoveQueueItem queueItem)
        {
            if (queueItem == null)
            {
                return null;
            }
            string itemName = string.Empty;
            // The item name is looked up in the master database only, whatever database the entry
            // was queued for. A non-ID value or a missing item leaves the name column empty.
            if (Sitecore.Data.ID.IsID(queueItem.ItemID))
            {
                var masterDb = Database.GetDatabase("master");
                var item = masterDb.GetItem(new ID(queueItem.ItemID));
                if (item != null)
                {
                    itemName = item.Name;
                }
            }
            // Shows only the first 14 characters of the queue file name without its extension, or
            // the whole of a shorter name.
            var queueFileName = Path.GetFileNameWithoutExtension(queueItem.QueueId);
            queueFileName = queueFileName.Substring(0, Math.Min(14, queueFileName.Length));
            var format = "<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>";
            // The column order matches the header written in DoWork: ID, Action, PublisherID, Item
            // Name. The values are inserted without HTML encoding.
            return String.Format(format, queueFileName, queueItem.Action, queueItem.PublisherId, itemName);

        }

        protected virtual void DoWork(object sender, EventArgs e)
        {
            var output = new StringBuilder();
            var brightcoveQueueItems = VideoQueueManager.ReadAllQueueItems();
            int queueItemCount = 0;
            foreach (var queueItem in brightcoveQueueItems)
            {
                var markup = GetQueueItemMarkup(queueItem);
                output.AppendLine(markup);
                queueItemCount++;
            }
            // The header and closing tag are added only after the rows are known to exist.
            // Inserting at position 0 puts the header before all rows.
            if (queueItemCount > 0)
            {
                output.Insert(0, "<table id=\"queue-viewer\"><tr><th>ID</th><th>Action</th><th>PublisherID</th><th>Item Name</th></tr>\n");
                output.AppendLine("</table>");
            }
            else
            {
                output.AppendLine("<p>There are no items in the queue.</p>");
            }
            this.ltlFiles.Text = output.ToString();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.DoWork(sender, e);
        }

        #endregion Methods
    }
}
