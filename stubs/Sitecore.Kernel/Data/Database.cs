// Stand-in for the host's content database. Its items are the serialized item files in
// App_Data/items/<database>/*.xml: nested <item id name template> elements with <field name|id>
// values (a top-level item may name its "parent"). A change writes the whole database back to
// App_Data/items/<database>/<database>.xml, which then replaces the folder's other files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Data.Templates;

namespace Sitecore.Data
{
    public partial class Database
    {
        private readonly object sync = new object();
        private Dictionary<ID, ItemRecord> records;
        private readonly Dictionary<ID, Template> templates = new Dictionary<ID, Template>();

        public Database(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public static Database GetDatabase(string name)
        {
            return Factory.GetDatabase(name);
        }

        public Item GetRootItem()
        {
            return GetItem(ItemIDs.RootID);
        }

        /// <summary>
        /// A null ID gives null in this stub, unlike Sitecore, which throws on a null argument.
        /// </summary>
        public Item GetItem(ID id)
        {
            ItemRecord record;
            lock (sync)
                return !ReferenceEquals(id, null) && Records.TryGetValue(id, out record) ? new Item(this, record) : null;
        }

        /// <summary>An ID, or a path from /sitecore down by item names (any case).</summary>
        public Item GetItem(string path)
        {
            if (ID.IsID(path))
                return GetItem(ID.Parse(path));
            Item item = null;
            foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                item = item == null ? GetRootItem() : item.Children[name];
                if (item == null || (item.ID == ItemIDs.RootID && !name.Equals(item.Name, StringComparison.OrdinalIgnoreCase)))
                    return null;
            }
            return item;
        }

        internal Template GetTemplateDefinition(ID templateId)
        {
            lock (sync)
            {
                Template template;
                if (!templates.TryGetValue(templateId, out template))
                {
                    ItemRecord record;
                    templates[templateId] = template = Records.TryGetValue(templateId, out record) ? new Template(this, record) : null;
                }
                return template;
            }
        }

        internal Dictionary<ID, ItemRecord> Records
        {
            get
            {
                lock (sync)
                {
                    if (records == null)
                        Load();
                    return records;
                }
            }
        }

        internal ItemRecord AddRecord(ID parentId, string name, ID templateId, ID id = null)
        {
            lock (sync)
            {
                var record = new ItemRecord { ID = id ?? ID.NewID, Name = name, TemplateID = templateId, ParentID = parentId };
                Records.Add(record.ID, record);
                Records[parentId].Children = Records[parentId].Children.Concat(new[] { record.ID }).ToList();
                Save();
                return record;
            }
        }

        internal void UpdateRecord(ItemRecord record, Dictionary<ID, string> fields)
        {
            lock (sync)
            {
                record.Fields = new Dictionary<ID, string>(fields);
                Save();
            }
        }

        internal void RemoveRecord(ItemRecord record)
        {
            lock (sync)
            {
                Remove(record);
                Save();
            }
        }

        private void Remove(ItemRecord record)
        {
            foreach (ID child in record.Children.ToList())
                Remove(Records[child]);
            Records.Remove(record.ID);
            ItemRecord parent;
            if (Records.TryGetValue(record.ParentID, out parent))
                parent.Children = parent.Children.Where(id => id != record.ID).ToList();
        }

        /// <summary>Called under the database's lock by each change.</summary>
        private void Save()
        {
            templates.Clear();
            string folder = Folder;
            Directory.CreateDirectory(folder);
            var roots = records.Values.Where(r => !records.ContainsKey(r.ParentID));
            string file = Path.Combine(folder, Name + ".xml");
            new XDocument(new XElement("items", roots.Select(Write))).Save(file + ".tmp");
            foreach (string other in Directory.GetFiles(folder, "*.xml"))
                File.Delete(other);
            File.Move(file + ".tmp", file);
        }

        private string Folder
        {
            get { return ConfigReader.MapPath("App_Data/items/" + Name); }
        }

        private XElement Write(ItemRecord record)
        {
            var element = new XElement("item", new XAttribute("id", record.ID), new XAttribute("name", record.Name), new XAttribute("template", record.TemplateID));
            if (!records.ContainsKey(record.ParentID) && !record.ParentID.IsNull)
                element.Add(new XAttribute("parent", record.ParentID));
            Template template = GetTemplateDefinition(record.TemplateID);
            foreach (var field in record.Fields)
            {
                TemplateField definition = template == null ? null : template.GetField(field.Key);
                element.Add(new XElement("field", new XAttribute("id", field.Key), definition == null ? null : new XAttribute("name", definition.Name), field.Value));
            }
            element.Add(record.Children.Select(id => Write(records[id])));
            return element;
        }

        private void Load()
        {
            records = new Dictionary<ID, ItemRecord>();
            var named = new List<Tuple<ItemRecord, string, string>>();
            if (Directory.Exists(Folder))
            {
                foreach (string file in Directory.GetFiles(Folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                {
                    foreach (XElement element in XDocument.Load(file).Root.Elements("item"))
                        Read(element, element.Attribute("parent") == null ? ID.Null : ID.Parse(element.Attribute("parent").Value), named);
                }
            }
            foreach (ItemRecord record in records.Values.Where(r => records.ContainsKey(r.ParentID)))
                records[record.ParentID].Children.Add(record.ID);
            foreach (var value in named)
            {
                Template template = GetTemplateDefinition(value.Item1.TemplateID);
                TemplateField field = template == null ? null : template.GetField(value.Item2);
                if (field == null)
                    throw new InvalidOperationException(string.Format("Item {0} ({1}): its template has no field '{2}'", value.Item1.Name, value.Item1.ID, value.Item2));
                value.Item1.Fields[field.ID] = value.Item3;
            }
        }

        private void Read(XElement element, ID parentId, List<Tuple<ItemRecord, string, string>> named)
        {
            var record = new ItemRecord
            {
                ID = ID.Parse(element.Attribute("id").Value),
                Name = element.Attribute("name").Value,
                TemplateID = ID.Parse(element.Attribute("template").Value),
                ParentID = parentId
            };
            records[record.ID] = record;
            foreach (XElement field in element.Elements("field"))
            {
                if (field.Attribute("id") != null)
                    record.Fields[ID.Parse(field.Attribute("id").Value)] = field.Value;
                else
                    named.Add(Tuple.Create(record, field.Attribute("name").Value, field.Value));
            }
            foreach (XElement child in element.Elements("item"))
                Read(child, record.ID, named);
        }
    }

    /// <summary>An item's data. A change replaces its field and child collections (under the database's
    /// lock), so that other threads read a collection that does not change while they read it.</summary>
    internal class ItemRecord
    {
        public ID ID;
        public string Name;
        public ID TemplateID;
        public ID ParentID;
        public Dictionary<ID, string> Fields = new Dictionary<ID, string>();
        public List<ID> Children = new List<ID>();
    }
}
