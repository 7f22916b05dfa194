// Stand-in for the host's layout of an item: its "__Renderings" field holds the layout definition,
// <r xmlns:p="p" xmlns:s="s"><d id="{device}" l="{layout}"><r uid="{...}" s:id="{rendering}" .../></d></r>,
// with one <d> for each device (the items under /sitecore/layout/Devices).
using System.Linq;
using System.Xml.Linq;
using Sitecore.Data.Fields;
using Sitecore.Layouts;

namespace Sitecore.Data.Items
{
    public partial class Item
    {
        public ItemVisualization Visualization
        {
            get { return new ItemVisualization(this); }
        }
    }

    public class ItemVisualization
    {
        private readonly Item item;

        internal ItemVisualization(Item item)
        {
            this.item = item;
        }

        /// <summary>The renderings of the item's layout on a device; with checkLayout, none when the device has no layout.</summary>
        public RenderingReference[] GetRenderings(DeviceItem device, bool checkLayout)
        {
            Field field = item.Fields["__Renderings"];
            if (field == null || string.IsNullOrEmpty(field.Value))
                return new RenderingReference[0];
            XElement definition = XDocument.Parse(field.Value).Root.Elements("d").FirstOrDefault(d => ID.Parse((string)d.Attribute("id")) == device.ID);
            if (definition == null || (checkLayout && string.IsNullOrEmpty((string)definition.Attribute("l"))))
                return new RenderingReference[0];
            return definition.Elements("r").Select(r => new RenderingReference(r)).ToArray();
        }
    }

    /// <summary>A device item (under /sitecore/layout/Devices).</summary>
    public class DeviceItem : CustomItemBase
    {
        public DeviceItem(Item item) : base(item)
        {
        }

        public static explicit operator DeviceItem(Item item)
        {
            return item == null ? null : new DeviceItem(item);
        }
    }
}
