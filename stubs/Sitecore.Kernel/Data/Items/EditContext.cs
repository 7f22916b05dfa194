// Stand-in for the host's editing scope: begins editing an item and stores the changes when disposed.
using System;

namespace Sitecore.Data.Items
{
    public class EditContext : IDisposable
    {
        private readonly Item item;

        public EditContext(Item item)
        {
            this.item = item;
            item.Editing.BeginEdit();
        }

        public void Dispose()
        {
            item.Editing.EndEdit();
        }
    }
}
