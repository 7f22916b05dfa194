// Stand-in for the host's XPath view of items: an item and its descendants as nested <item> elements
// with the attributes id, name and tid (the template ID); XPath runs from the item's element.
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Sitecore.Data.Items;

namespace Sitecore.Xml.XPath
{
    public class ItemNavigator
    {
        private readonly Item item;

        internal ItemNavigator(Item item)
        {
            this.item = item;
        }

        public XPathNodeIterator Select(string xpath)
        {
            return new XDocument(ToElement(item)).Root.CreateNavigator().Select(xpath);
        }

        private static XElement ToElement(Item item)
        {
            return new XElement("item", new XAttribute("id", item.ID), new XAttribute("name", item.Name), new XAttribute("tid", item.TemplateID),
                item.Children.Select(ToElement));
        }
    }
}
