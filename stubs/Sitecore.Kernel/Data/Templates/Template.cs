// Stand-in for the host's templates, read from template items: a template item's section children
// hold its field items; "__Base template" lists base templates ('|'-separated) and "__Standard values"
// names the item whose values are the defaults. Every template also has the Standard template's fields.
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data.Items;

namespace Sitecore.Data.Templates
{
    public class Template
    {
        private readonly Database database;
        private readonly ItemRecord record;

        internal Template(Database database, ItemRecord record)
        {
            this.database = database;
            this.record = record;
            OwnFields = record.Children.Select(id => database.Records[id])
                .Where(section => section.TemplateID == TemplateIDs.TemplateSection)
                .SelectMany(section => section.Children.Select(id => database.Records[id]))
                .Where(field => field.TemplateID == TemplateIDs.TemplateField)
                .Select(field => new TemplateField(field, this)).ToList();
        }

        public ID ID
        {
            get { return record.ID; }
        }

        public string Name
        {
            get { return record.Name; }
        }

        internal List<TemplateField> OwnFields { get; private set; }

        public ID[] BaseIDs
        {
            get
            {
                string value;
                record.Fields.TryGetValue(FieldIDs.BaseTemplate, out value);
                return (value ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Where(ID.IsID).Select(ID.Parse).ToArray();
            }
        }

        public ID StandardValueHolderId
        {
            get
            {
                string value;
                return record.Fields.TryGetValue(FieldIDs.StandardValues, out value) && ID.IsID(value) ? ID.Parse(value) : ID.Null;
            }
        }

        /// <summary>This template, then its base templates (each once), then the Standard template.</summary>
        public IEnumerable<Template> GetTemplates()
        {
            var seen = new HashSet<ID>();
            var pending = new Queue<ID>(new[] { ID });
            while (pending.Count > 0)
            {
                Template template = database.GetTemplateDefinition(pending.Dequeue());
                if (template == null || !seen.Add(template.ID))
                    continue;
                yield return template;
                foreach (ID baseId in template.BaseIDs)
                    pending.Enqueue(baseId);
            }
            Template standard = seen.Contains(TemplateIDs.StandardTemplate) ? null : database.GetTemplateDefinition(TemplateIDs.StandardTemplate);
            if (standard != null)
                yield return standard;
        }

        public bool DescendsFromOrEquals(ID templateId)
        {
            return GetTemplates().Any(t => t.ID == templateId);
        }

        public TemplateField[] GetFields()
        {
            return GetTemplates().SelectMany(t => t.OwnFields).ToArray();
        }

        public TemplateField GetField(ID fieldId)
        {
            return GetFields().FirstOrDefault(f => f.ID == fieldId);
        }

        public TemplateField GetField(string fieldName)
        {
            return GetFields().FirstOrDefault(f => f.Name.Equals(fieldName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The default value of a field: from this template's standard values item, else from those of its base templates.</summary>
        internal string GetStandardValue(ID fieldId)
        {
            foreach (Template template in GetTemplates())
            {
                Item holder = database.GetItem(template.StandardValueHolderId);
                string value;
                if (holder != null && holder.Record.Fields.TryGetValue(fieldId, out value))
                    return value;
            }
            return null;
        }
    }

    public class TemplateField
    {
        private static readonly ID TypeFieldId = new ID("{5C1A0004-0000-4000-8000-000000000003}");

        private readonly ItemRecord record;

        internal TemplateField(ItemRecord record, Template template)
        {
            this.record = record;
            Template = template;
        }

        public ID ID
        {
            get { return record.ID; }
        }

        public string Name
        {
            get { return record.Name; }
        }

        public Template Template { get; private set; }

        /// <summary>The value of the field item's "Type" field.</summary>
        public string Type
        {
            get
            {
                string value;
                return record.Fields.TryGetValue(TypeFieldId, out value) ? value : string.Empty;
            }
        }
    }
}
