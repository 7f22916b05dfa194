// Stand-in for the host's content item: a view of one record of its database. Field values are the
// item's own, else its template's standard values. Changes go through Editing (BeginEdit/EndEdit),
// Add and Delete, which write the database back and raise the item:* events from <events>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data.Events;
using Sitecore.Data.Fields;
using Sitecore.Data.Templates;
using Sitecore.Events;

namespace Sitecore.Data.Items
{
    public partial class Item
    {
        /// <summary>
        /// This constructor is internal and takes a stored record, so other code cannot build items
        /// itself; Sitecore's Item has a public constructor that takes an ID, its ItemData and the
        /// database.
        /// </summary>
        internal Item(Database database, ItemRecord record)
        {
            Database = database;
            Record = record;
            Editing = new ItemEditing(this);
        }

        internal ItemRecord Record { get; private set; }

        public Database Database { get; private set; }

        public ID ID
        {
            get { return Record.ID; }
        }

        public string Name
        {
            get { return Record.Name; }
            set
            {
                Editing.AssertEditing();
                Record.Name = value;
            }
        }

        public ID TemplateID
        {
            get { return Record.TemplateID; }
        }

        internal Template TemplateDefinition
        {
            get { return Database.GetTemplateDefinition(TemplateID); }
        }

        public string TemplateName
        {
            get { return TemplateDefinition == null ? string.Empty : TemplateDefinition.Name; }
        }

        public ID ParentID
        {
            get { return Record.ParentID; }
        }

        public Item Parent
        {
            get { return Database.GetItem(ParentID); }
        }

        public ChildList Children
        {
            get { return new ChildList(Record.Children.Select(Database.GetItem).Where(i => i != null)); }
        }

        public ItemAxes Axes
        {
            get { return new ItemAxes(this); }
        }

        public ItemPath Paths
        {
            get { return new ItemPath(this); }
        }

        public ItemEditing Editing { get; private set; }

        public FieldCollection Fields
        {
            get { return new FieldCollection(this); }
        }

        public override string this[string fieldName]
        {
            get
            {
                Field field = Fields[fieldName];
                return field == null ? string.Empty : field.Value;
            }
            set
            {
                Field field = Fields[fieldName];
                if (field == null)
                    throw new InvalidOperationException("Template " + TemplateName + " has no field " + fieldName);
                field.Value = value;
            }
        }

        public string this[ID fieldId]
        {
            get { return new Field(fieldId, this).Value; }
            set { new Field(fieldId, this).Value = value; }
        }

        internal string GetValue(ID fieldId, bool standardValue)
        {
            string value;
            IDictionary<ID, string> values = Editing.IsEditing ? Editing.Values : Record.Fields;
            if (values.TryGetValue(fieldId, out value))
                return value;
            return standardValue && TemplateDefinition != null ? TemplateDefinition.GetStandardValue(fieldId) : null;
        }

        public Item Add(string name, TemplateID templateId)
        {
            Item item = Database.DataManager.DataEngine.AddFromTemplate(name, templateId, this, ID.NewID);
            Event.RaiseEvent("item:created", new ItemCreatedEventArgs(item));
            return item;
        }

        public void Delete()
        {
            Event.RaiseEvent("item:deleting", this);
            Database.DataManager.DataEngine.DeleteItem(this);
            Event.RaiseEvent("item:deleted", this, ParentID);
        }
    }

    public class ItemEditing
    {
        private readonly Item item;

        internal ItemEditing(Item item)
        {
            this.item = item;
        }

        public bool IsEditing
        {
            get { return Values != null; }
        }

        internal Dictionary<ID, string> Values { get; private set; }

        public void BeginEdit()
        {
            Values = new Dictionary<ID, string>(item.Record.Fields);
        }

        /// <summary>Raises item:saving, stores the changes, then raises item:saved with the item and its changes.</summary>
        public bool EndEdit()
        {
            AssertEditing();
            Event.RaiseEvent("item:saving", item);
            Dictionary<ID, string> values = Values;
            Values = null;
            var changes = new ItemChanges(item, item.Record.Fields, values);
            item.Database.DataManager.DataEngine.SaveItem(item, values);
            Event.RaiseEvent("item:saved", item, changes);
            return true;
        }

        /// <summary>EndEdit has stored the changes already, and editing values stay until EndEdit: nothing to do.</summary>
        public void AcceptChanges()
        {
        }

        public void CancelEdit()
        {
            Values = null;
        }

        /// <summary>
        /// Throws InvalidOperationException; Sitecore throws its own EditingNotAllowedException for
        /// a change outside editing mode, so code that catches that type does not catch this one.
        /// </summary>
        internal void AssertEditing()
        {
            if (!IsEditing)
                throw new InvalidOperationException("The item " + item.Paths.FullPath + " must be in editing mode (Editing.BeginEdit) to change it.");
        }
    }

    public partial class ItemAxes
    {
        private readonly Item item;

        internal ItemAxes(Item item)
        {
            this.item = item;
        }

        /// <summary>The depth under the root, which is level 0.</summary>
        public int Level
        {
            get { return GetAncestors().Length; }
        }

        public Item GetChild(string name)
        {
            return item.Children[name];
        }

        /// <summary>All items below, each before its own children.</summary>
        public Item[] GetDescendants()
        {
            return item.Children.SelectMany(child => new[] { child }.Concat(child.Axes.GetDescendants())).ToArray();
        }

        /// <summary>The ancestors, root first.</summary>
        public Item[] GetAncestors()
        {
            var ancestors = new List<Item>();
            for (Item parent = item.Parent; parent != null; parent = parent.Parent)
                ancestors.Insert(0, parent);
            return ancestors.ToArray();
        }
    }

    public class ItemPath
    {
        private readonly Item item;

        internal ItemPath(Item item)
        {
            this.item = item;
        }

        public string FullPath
        {
            get { return string.Concat(item.Axes.GetAncestors().Concat(new[] { item }).Select(i => "/" + i.Name)); }
        }
    }

    public class ChildList : IEnumerable<Item>
    {
        private readonly List<Item> items;

        internal ChildList(IEnumerable<Item> items)
        {
            this.items = items.ToList();
        }

        public Item this[string name]
        {
            get { return items.FirstOrDefault(i => i.Name.Equals(name, StringComparison.OrdinalIgnoreCase)); }
        }

        public IEnumerator<Item> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
