// Stand-in for the host's content item (continued): its children, adding from a template item, its
// appearance in the content editor and reading it again.
namespace Sitecore.Data.Items
{
    public partial class Item
    {
        public bool HasChildren
        {
            get { return Record.Children.Count > 0; }
        }

        public ItemAppearance Appearance
        {
            get { return new ItemAppearance(this); }
        }

        public Item Add(string name, TemplateItem template)
        {
            return Add(name, new TemplateID(template.ID));
        }

        public void DeleteChildren()
        {
            foreach (Item child in Children)
                child.Delete();
        }

        /// <summary>An item always reads its stored record, so there is nothing to read again.</summary>
        public void Reload()
        {
        }
    }
}
