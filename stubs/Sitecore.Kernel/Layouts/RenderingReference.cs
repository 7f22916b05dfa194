// Stand-in for the host's renderings of a layout definition: one <r uid="{...}" s:id="{rendering}"
// s:ds="datasource" s:par="parameters"/> of an item's "__Renderings" field (see Item.Visualization).
using System.Xml.Linq;
using Sitecore.Data;

namespace Sitecore.Layouts
{
    public class RenderingReference
    {
        internal RenderingReference(XElement element)
        {
            XNamespace s = "s";
            RenderingID = ID.Parse((string)element.Attribute(s + "id"));
            UniqueId = (string)element.Attribute("uid") ?? string.Empty;
            Settings = new RenderingSettings
            {
                DataSource = (string)element.Attribute(s + "ds") ?? string.Empty,
                Parameters = (string)element.Attribute(s + "par") ?? string.Empty
            };
        }

        public ID RenderingID { get; private set; }

        public string UniqueId { get; private set; }

        public RenderingSettings Settings { get; private set; }
    }

    public class RenderingSettings
    {
        public string DataSource { get; set; }

        public string Parameters { get; set; }
    }
}
