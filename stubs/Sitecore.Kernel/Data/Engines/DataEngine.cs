// Stand-in for the host's data engine: items are added, saved and deleted through its data commands.
// The AddFromTemplate command is a clone of the database's prototype, which the configuration may
// replace: <database id="..."><Engines.DataEngine.Commands.AddFromTemplatePrototype><obj type="..."/>.
// SavedItem and DeletedItem are raised after the commands have run.
using System;
using System.Collections.Generic;
using System.Xml;
using Sitecore.Configuration;
using Sitecore.Data.Engines.DataCommands;
using Sitecore.Data.Events;
using Sitecore.Data.Items;

namespace Sitecore.Data.Engines
{
    public class DataEngine
    {
        private readonly Database database;

        internal DataEngine(Database database)
        {
            this.database = database;
            XmlNode prototype = Factory.GetConfigNode("databases/database[@id='" + database.Name + "']/Engines.DataEngine.Commands.AddFromTemplatePrototype/obj");
            Commands = new DataEngineCommands
            {
                AddFromTemplatePrototype = prototype == null ? new AddFromTemplateCommand() : (AddFromTemplateCommand)Factory.CreateObject(prototype, true)
            };
        }

        public DataEngineCommands Commands { get; private set; }

        public event EventHandler<ExecutedEventArgs<SaveItemCommand>> SavedItem;

        public event EventHandler<ExecutedEventArgs<DeleteItemCommand>> DeletedItem;

        internal Item AddFromTemplate(string itemName, ID templateId, Item destination, ID newId)
        {
            Item item = Commands.AddFromTemplatePrototype.Clone(database, itemName, templateId, destination, newId).Execute();
            var values = new Dictionary<ID, string>(item.Record.Fields);
            ItemStatistics.Stamp(values, true);
            database.UpdateRecord(item.Record, values);
            return item;
        }

        internal void SaveItem(Item item, Dictionary<ID, string> values)
        {
            ItemStatistics.Stamp(values, false);
            var command = new SaveItemCommand(item, values);
            command.Execute();
            if (SavedItem != null)
                SavedItem(this, new ExecutedEventArgs<SaveItemCommand>(command));
        }

        internal void DeleteItem(Item item)
        {
            var command = new DeleteItemCommand(item);
            command.Execute();
            if (DeletedItem != null)
                DeletedItem(this, new ExecutedEventArgs<DeleteItemCommand>(command));
        }
    }

    public class DataEngineCommands
    {
        public AddFromTemplateCommand AddFromTemplatePrototype { get; set; }
    }
}
