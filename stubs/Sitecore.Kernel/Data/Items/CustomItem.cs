// Stand-in for the host's custom items: a typed wrapper of an item, reading and writing its fields.
namespace Sitecore.Data.Items
{
    public abstract class CustomItemBase
    {
        protected CustomItemBase(Item innerItem)
        {
            InnerItem = innerItem;
        }

        public Item InnerItem { get; private set; }

        public ID ID
        {
            get { return InnerItem.ID; }
        }

        public string Name
        {
            get { return InnerItem.Name; }
        }

        public Database Database
        {
            get { return InnerItem.Database; }
        }

        public string this[string fieldName]
        {
            get { return InnerItem[fieldName]; }
            set { InnerItem[fieldName] = value; }
        }

        public void BeginEdit()
        {
            InnerItem.Editing.BeginEdit();
        }

        public void EndEdit()
        {
            InnerItem.Editing.EndEdit();
        }
    }

    public class CustomItem : CustomItemBase
    {
        public CustomItem(Item innerItem) : base(innerItem)
        {
        }
    }
}
