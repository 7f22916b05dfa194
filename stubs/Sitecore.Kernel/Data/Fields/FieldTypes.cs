// Stand-in for the host's typed fields, read from and written to a field's text: a checkbox holds "1",
// a date ISO text (DateUtil), a lookup an item ID, a multilist '|'-separated item IDs. Reset removes
// the item's own value.
using System;
using System.Linq;
using Sitecore.Data.Items;

namespace Sitecore.Data.Fields
{
    public partial class Field
    {
        public void Reset()
        {
            Item.Editing.AssertEditing();
            Item.Editing.Values.Remove(ID);
        }
    }

    public class CustomField
    {
        protected CustomField(Field innerField)
        {
            InnerField = innerField;
        }

        public Field InnerField { get; private set; }

        public string Value
        {
            get { return InnerField.Value; }
            set { InnerField.Value = value; }
        }
    }

    public class CheckboxField : CustomField
    {
        public CheckboxField(Field innerField) : base(innerField)
        {
        }

        public bool Checked
        {
            get { return Value == "1"; }
            set { Value = value ? "1" : string.Empty; }
        }
    }

    public class DateField : CustomField
    {
        public DateField(Field innerField) : base(innerField)
        {
        }

        public DateTime DateTime
        {
            get { return DateUtil.IsoDateToDateTime(Value); }
        }

        public static explicit operator DateField(Field field)
        {
            return field == null ? null : new DateField(field);
        }
    }

    public class LookupField : CustomField
    {
        public LookupField(Field innerField) : base(innerField)
        {
        }

        public Item TargetItem
        {
            get { return ID.IsID(Value) ? InnerField.Item.Database.GetItem(ID.Parse(Value)) : null; }
        }

        public static explicit operator LookupField(Field field)
        {
            return field == null ? null : new LookupField(field);
        }
    }

    public class DelimitedField : CustomField
    {
        private readonly char separator;

        public DelimitedField(Field innerField, char separator) : base(innerField)
        {
            this.separator = separator;
        }

        public string[] Items
        {
            get { return Value.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries); }
        }
    }

    public class MultilistField : DelimitedField
    {
        public MultilistField(Field innerField) : base(innerField, '|')
        {
        }

        public Item[] GetItems()
        {
            return Items.Where(ID.IsID).Select(id => InnerField.Item.Database.GetItem(ID.Parse(id))).Where(item => item != null).ToArray();
        }

        public static explicit operator MultilistField(Field field)
        {
            return field == null ? null : new MultilistField(field);
        }
    }
}
