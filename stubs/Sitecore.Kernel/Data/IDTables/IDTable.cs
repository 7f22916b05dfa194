// Stand-in for the host's ID table: entries (prefix, key, ID, parent ID, custom data) kept with the
// content in App_Data/IDTable.xml. Each call reads the file, so the console host and the web host
// see each other's entries; keys match without regard to case.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sitecore.Configuration;

namespace Sitecore.Data.IDTables
{
    /// <summary>
    /// Sitecore's IDTable hands each call to the configured IDTableProvider, which is a SQL table
    /// by default; this stub has no provider and reads or rewrites the XML file itself on every
    /// call.
    /// </summary>
    public static class IDTable
    {
        private static readonly object Sync = new object();

        public static IDTableEntry Add(string prefix, string key, ID id, ID parentId, string customData)
        {
            var entry = new IDTableEntry(prefix, key, id, parentId, customData);
            Change(entries => entries.Add(entry.ToElement()));
            return entry;
        }

        public static IDTableEntry GetID(string prefix, string key)
        {
            return Read().FirstOrDefault(e => e.Prefix == prefix && string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        public static IDTableEntry[] GetKeys(string prefix)
        {
            return Read().Where(e => e.Prefix == prefix).ToArray();
        }

        public static IDTableEntry[] GetKeys(string prefix, ID id)
        {
            return Read().Where(e => e.Prefix == prefix && e.ID == id).ToArray();
        }

        public static void RemoveID(string prefix, ID id)
        {
            Change(entries => entries.Elements().Where(e => (string)e.Attribute("prefix") == prefix && ID.Parse((string)e.Attribute("id")) == id).Remove());
        }

        private static string FileName
        {
            get { return ConfigReader.MapPath("App_Data/IDTable.xml"); }
        }

        private static IDTableEntry[] Read()
        {
            lock (Sync)
            {
                return Load().Elements().Select(IDTableEntry.FromElement).ToArray();
            }
        }

        private static XElement Load()
        {
            return File.Exists(FileName) ? XDocument.Load(FileName).Root : new XElement("idtable");
        }

        private static void Change(Action<XElement> change)
        {
            lock (Sync)
            {
                XElement entries = Load();
                change(entries);
                Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                entries.Save(FileName + ".tmp");
                if (File.Exists(FileName))
                    File.Replace(FileName + ".tmp", FileName, null);
                else
                    File.Move(FileName + ".tmp", FileName);
            }
        }
    }

    public class IDTableEntry
    {
        public IDTableEntry(string prefix, string key, ID id, ID parentId, string customData)
        {
            Prefix = prefix;
            Key = key;
            ID = id;
            ParentID = parentId;
            CustomData = customData;
        }

        public string Prefix { get; private set; }

        public string Key { get; private set; }

        public ID ID { get; private set; }

        public ID ParentID { get; private set; }

        public string CustomData { get; private set; }

        internal XElement ToElement()
        {
            return new XElement("entry", new XAttribute("prefix", Prefix), new XAttribute("key", Key), new XAttribute("id", ID),
                new XAttribute("parentId", ParentID ?? ID.Null), new XAttribute("customData", CustomData ?? string.Empty));
        }

        internal static IDTableEntry FromElement(XElement element)
        {
            return new IDTableEntry((string)element.Attribute("prefix"), (string)element.Attribute("key"), ID.Parse((string)element.Attribute("id")),
                ID.Parse((string)element.Attribute("parentId")), (string)element.Attribute("customData"));
        }
    }
}
