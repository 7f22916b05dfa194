// Stand-in for the host's item changes: the template fields whose values an edit changed (no value and
// an empty one are the same), handed to item:saved as its second parameter.
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data.Templates;

namespace Sitecore.Data.Items
{
    /// <summary>
    /// Only field changes are recorded here; Sitecore's ItemChanges also records property changes
    /// such as a rename, so an edit that only renames the item leaves this one empty.
    /// </summary>
    public class ItemChanges
    {
        internal ItemChanges(Item item, IDictionary<ID, string> before, IDictionary<ID, string> after)
        {
            Item = item;
            FieldChanges = new FieldChangeList(before.Keys.Union(after.Keys)
                .Where(id => Value(before, id) != Value(after, id))
                .Select(id => new FieldChange(item, id, Value(after, id)))
                .Where(change => change.Definition != null).ToList());
        }

        public Item Item { get; private set; }

        public FieldChangeList FieldChanges { get; private set; }

        public bool IsEmpty
        {
            get { return FieldChanges.Count == 0; }
        }

        private static string Value(IDictionary<ID, string> values, ID id)
        {
            string value;
            return values.TryGetValue(id, out value) ? value ?? string.Empty : string.Empty;
        }
    }

    public class FieldChangeList : List<FieldChange>
    {
        internal FieldChangeList(IEnumerable<FieldChange> changes) : base(changes)
        {
        }
    }

    public class FieldChange
    {
        internal FieldChange(Item item, ID fieldId, string value)
        {
            FieldID = fieldId;
            Value = value;
            Definition = item.TemplateDefinition == null ? null : item.TemplateDefinition.GetField(fieldId);
        }

        public ID FieldID { get; private set; }

        public TemplateField Definition { get; private set; }

        public string Value { get; private set; }
    }
}
