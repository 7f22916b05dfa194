// Stand-in for the host's editable layout definition: an item's "__Renderings" XML (see
// ItemVisualization) read into devices and their renderings, changed and written back.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Sitecore.Layouts
{
    public class LayoutDefinition
    {
        private static readonly XNamespace S = "s";
        private readonly XElement root;

        private LayoutDefinition(XElement root)
        {
            this.root = root;
        }

        public static LayoutDefinition Parse(string xml)
        {
            return new LayoutDefinition(string.IsNullOrEmpty(xml) ? new XElement("r", new XAttribute(XNamespace.Xmlns + "p", "p"), new XAttribute(XNamespace.Xmlns + "s", "s")) : XElement.Parse(xml));
        }

        /// <summary>The device's part of the layout, added when there is none.</summary>
        public DeviceDefinition GetDevice(string deviceId)
        {
            XElement device = root.Elements("d").FirstOrDefault(d => (string)d.Attribute("id") == deviceId);
            if (device == null)
                root.Add(device = new XElement("d", new XAttribute("id", deviceId)));
            return new DeviceDefinition(device);
        }

        public string ToXml()
        {
            return root.ToString(SaveOptions.DisableFormatting);
        }

        internal static XNamespace Settings
        {
            get { return S; }
        }
    }

    public class DeviceDefinition
    {
        private readonly XElement element;

        internal DeviceDefinition(XElement element)
        {
            this.element = element;
        }

        /// <summary>
        /// Each read wraps the current XML, so renderings can only be added through AddRendering.
        /// Sitecore's Renderings is an ArrayList.
        /// </summary>
        public IEnumerable<RenderingDefinition> Renderings
        {
            get { return element.Elements("r").Select(r => new RenderingDefinition(r)); }
        }

        public void AddRendering(RenderingDefinition rendering)
        {
            element.Add(rendering.Element);
        }

        /// <summary>The first rendering of that rendering item, or null.</summary>
        public RenderingDefinition GetRendering(string renderingId)
        {
            return Renderings.FirstOrDefault(r => r.ItemID == renderingId);
        }
    }

    /// <summary>A rendering of a device: its rendering item, placeholder, datasource and parameters.</summary>
    public class RenderingDefinition
    {
        public RenderingDefinition()
            : this(new XElement("r", new XAttribute("uid", Sitecore.Data.ID.NewID.ToString())))
        {
        }

        internal RenderingDefinition(XElement element)
        {
            Element = element;
        }

        internal XElement Element { get; private set; }

        public string ItemID
        {
            get { return Get("id"); }
            set { Element.SetAttributeValue(LayoutDefinition.Settings + "id", value); }
        }

        public string Placeholder
        {
            get { return Get("ph"); }
            set { Element.SetAttributeValue(LayoutDefinition.Settings + "ph", value); }
        }

        public string Datasource
        {
            get { return Get("ds"); }
            set { Element.SetAttributeValue(LayoutDefinition.Settings + "ds", value); }
        }

        public string Parameters
        {
            get { return Get("par"); }
            set { Element.SetAttributeValue(LayoutDefinition.Settings + "par", value); }
        }

        private string Get(string name)
        {
            return (string)Element.Attribute(LayoutDefinition.Settings + name);
        }
    }
}
