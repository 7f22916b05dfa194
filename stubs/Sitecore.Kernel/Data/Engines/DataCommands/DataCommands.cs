// Stand-in for the host's data commands: each does one change to the records of a database.
using System.Collections.Generic;
using Sitecore.Data.Items;
using Sitecore.Reflection;

namespace Sitecore.Data.Engines.DataCommands
{
    /// <summary>Adds an item of a template; a module's prototype (DataEngine) may put it elsewhere.</summary>
    public class AddFromTemplateCommand
    {
        public Database Database { get; private set; }

        public string ItemName { get; private set; }

        public ID TemplateId { get; private set; }

        public Item Destination { get; private set; }

        public ID NewId { get; private set; }

        public Item Execute()
        {
            return DoExecute();
        }

        protected virtual AddFromTemplateCommand CreateInstance()
        {
            return new AddFromTemplateCommand();
        }

        protected virtual Item DoExecute()
        {
            return Nexus.DataApi.AddFromTemplate(TemplateId, Destination, ItemName, NewId);
        }

        internal AddFromTemplateCommand Clone(Database database, string itemName, ID templateId, Item destination, ID newId)
        {
            AddFromTemplateCommand command = CreateInstance();
            command.Database = database;
            command.ItemName = itemName;
            command.TemplateId = templateId;
            command.Destination = destination;
            command.NewId = newId;
            return command;
        }
    }

    public class SaveItemCommand
    {
        private readonly Dictionary<ID, string> values;

        internal SaveItemCommand(Item item, Dictionary<ID, string> values)
        {
            Item = item;
            this.values = values;
        }

        public Item Item { get; private set; }

        internal void Execute()
        {
            Item.Database.UpdateRecord(Item.Record, values);
        }
    }

    public class DeleteItemCommand
    {
        internal DeleteItemCommand(Item item)
        {
            Item = item;
        }

        public Item Item { get; private set; }

        internal void Execute()
        {
            Item.Database.RemoveRecord(Item.Record);
        }
    }
}
