// Stand-in for the host's language import: a language file (<sitecore><phrase itemid fieldid><LANGUAGE>
// text</LANGUAGE></phrase></sitecore>, the field by name or ID) gives, for each chosen language, the text of a field of an item
// of the database. The stand-in keeps one version of each item, in every language, so the text of each
// chosen language is written to the item's field in turn; phrases of items that the database does not
// hold are skipped.
using System.Collections.Generic;
using System.Xml.Linq;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;

namespace Sitecore.Shell.Applications.Globalization.ImportLanguage.ImportLanguageForm
{
    public class Importer
    {
        private readonly string databaseName;
        private readonly string file;
        private readonly List<string> languages;

        public Importer(string databaseName, string file, List<string> languages)
        {
            this.databaseName = databaseName;
            this.file = file;
            this.languages = languages;
        }

        public void Import()
        {
            Database database = Factory.GetDatabase(databaseName);
            foreach (XElement phrase in XDocument.Load(file).Root.Elements("phrase"))
            {
                Item item = database.GetItem((string)phrase.Attribute("itemid") ?? (string)phrase.Attribute("path"));
                string fieldName = (string)phrase.Attribute("fieldid");
                Field field = item == null ? null : ID.IsID(fieldName) ? item.Fields[ID.Parse(fieldName)] : item.Fields[fieldName];
                if (field == null)
                    continue;
                foreach (string language in languages)
                {
                    XElement text = phrase.Element(language);
                    if (text == null)
                        continue;
                    item.Editing.BeginEdit();
                    field.Value = text.Value;
                    item.Editing.EndEdit();
                    Log.Info("Imported " + language + " " + item.Paths.FullPath + " " + field.Name, this);
                }
            }
        }
    }
}
