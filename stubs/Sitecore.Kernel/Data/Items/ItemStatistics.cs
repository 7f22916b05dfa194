// Stand-in for the host's item statistics: who created and who last updated an item, and when, kept in
// the Standard template's fields __Created, __Created by, __Updated and __Updated by, and its revision
// (__Revision). The data engine stamps them with the context user and the time (ISO text): an added item
// all four, a saved one the last two; either gets a new revision.
using System;
using System.Collections.Generic;

namespace Sitecore.Data.Items
{
    public partial class Item
    {
        public ItemStatistics Statistics
        {
            get { return new ItemStatistics(this); }
        }
    }

    public class ItemStatistics
    {
        private static readonly ID CreatedField = new ID("{5C1A0003-0000-4000-8000-00000000F001}");
        private static readonly ID CreatedByField = new ID("{5C1A0003-0000-4000-8000-00000000F002}");
        private static readonly ID UpdatedField = new ID("{5C1A0003-0000-4000-8000-00000000F003}");
        private static readonly ID UpdatedByField = new ID("{5C1A0003-0000-4000-8000-00000000F004}");

        private readonly Item item;

        internal ItemStatistics(Item item)
        {
            this.item = item;
        }

        public DateTime Updated
        {
            get { return DateUtil.IsoDateToDateTime(item[UpdatedField]); }
        }

        public string UpdatedBy
        {
            get { return item[UpdatedByField]; }
        }

        internal static void Stamp(IDictionary<ID, string> values, bool created)
        {
            string now = DateUtil.ToIsoDate(DateTime.Now);
            if (created)
            {
                values[CreatedField] = now;
                values[CreatedByField] = Context.User.Name;
            }
            values[UpdatedField] = now;
            values[UpdatedByField] = Context.User.Name;
            values[FieldIDs.Revision] = Guid.NewGuid().ToString();
        }
    }
}
