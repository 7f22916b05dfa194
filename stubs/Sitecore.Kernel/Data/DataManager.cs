// Stand-in for the host's data manager: each database has one, holding its data engine. The records
// of an item move here too (Item.MoveTo).
using System.Linq;
using System.Threading;

namespace Sitecore.Data
{
    public partial class Database
    {
        private DataManager dataManager;

        public DataManager DataManager
        {
            get
            {
                if (dataManager == null)
                    Interlocked.CompareExchange(ref dataManager, new DataManager(this), null);
                return dataManager;
            }
        }

        internal void MoveRecord(ItemRecord record, ID parentId)
        {
            lock (sync)
            {
                Records[record.ParentID].Children = Records[record.ParentID].Children.Where(id => id != record.ID).ToList();
                Records[parentId].Children = Records[parentId].Children.Concat(new[] { record.ID }).ToList();
                record.ParentID = parentId;
                Save();
            }
        }
    }

    public class DataManager
    {
        internal DataManager(Database database)
        {
            DataEngine = new Engines.DataEngine(database);
        }

        public Engines.DataEngine DataEngine { get; private set; }

        /// <summary>The stand-in keeps no proxies, so no item occurs in other locations.</summary>
        public bool HasShadows(Items.Item item)
        {
            return false;
        }
    }
}
