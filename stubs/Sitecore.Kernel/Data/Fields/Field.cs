// Stand-in for the host's item fields: a field is known by its template field item (ID and name);
// its value is the item's own, else the standard value.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data.Items;
using Sitecore.Data.Templates;

namespace Sitecore.Data.Fields
{
    public partial class Field
    {
        public Field(ID fieldId, Item item)
        {
            ID = fieldId;
            Item = item;
        }

        public ID ID { get; private set; }

        public Item Item { get; private set; }

        public string Name
        {
            get
            {
                TemplateField definition = Item.TemplateDefinition == null ? null : Item.TemplateDefinition.GetField(ID);
                return definition == null ? string.Empty : definition.Name;
            }
        }

        /// <summary>The field type of its template field ("rich text", "Single-Line Text", ...).</summary>
        public string Type
        {
            get
            {
                TemplateField definition = Item.TemplateDefinition == null ? null : Item.TemplateDefinition.GetField(ID);
                return definition == null ? string.Empty : definition.Type;
            }
        }

        public bool HasValue
        {
            get { return Item.GetValue(ID, false) != null; }
        }

        public string Value
        {
            get { return Item.GetValue(ID, true) ?? string.Empty; }
            set
            {
                Item.Editing.AssertEditing();
                Item.Editing.Values[ID] = value;
            }
        }

        /// <summary>Sets the value while the item is being edited; the stand-in stores it whether or not it changed.</summary>
        public void SetValue(string value, bool force)
        {
            Value = value;
        }
    }

    public class FieldCollection : IEnumerable<Field>
    {
        private readonly Item item;

        internal FieldCollection(Item item)
        {
            this.item = item;
        }

        public Field this[string fieldName]
        {
            get
            {
                TemplateField definition = item.TemplateDefinition == null ? null : item.TemplateDefinition.GetField(fieldName);
                return definition == null ? null : new Field(definition.ID, item);
            }
        }

        public Field this[ID fieldId]
        {
            get { return new Field(fieldId, item); }
        }

        /// <summary>The fields of the item's template, then any other value that the item holds.</summary>
        public IEnumerator<Field> GetEnumerator()
        {
            var ids = item.TemplateDefinition == null ? new List<ID>() : item.TemplateDefinition.GetFields().Select(f => f.ID).ToList();
            ids.AddRange(item.Record.Fields.Keys.Where(id => !ids.Contains(id)));
            return ids.Select(id => new Field(id, item)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
