// Stand-in for the host's content item (continued): its children (as a list: the stand-in checks no access
// when it lists them, so every option gives all of them), adding from a template item, its appearance in
// the content editor and reading it again.
using Sitecore.Collections;

namespace Sitecore.Data.Items
{
    public partial class Item
    {
        public bool HasChildren
        {
            get { return Record.Children.Count > 0; }
        }

        public ChildList GetChildren()
        {
            return Children;
        }

        public ChildList GetChildren(ChildListOptions options)
        {
            return Children;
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
