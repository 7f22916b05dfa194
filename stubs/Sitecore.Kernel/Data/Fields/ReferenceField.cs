// Stand-in for the host's reference field: a field whose value is the ID (or path) of another item of
// the same database.
using Sitecore.Data.Items;

namespace Sitecore.Data.Fields
{
    public class ReferenceField
    {
        private readonly Field field;

        public ReferenceField(Field field)
        {
            this.field = field;
        }

        public Item TargetItem
        {
            get { return string.IsNullOrEmpty(field.Value) ? null : field.Item.Database.GetItem(field.Value); }
        }

        public static explicit operator ReferenceField(Field field)
        {
            return field == null ? null : new ReferenceField(field);
        }
    }
}
