// Stand-in for the host's provider sections: <NAME defaultProvider="..."><providers><add name type .../>
// of the merged configuration. Each <add> makes one provider, initialised with its attributes; the
// default provider is the one named by defaultProvider (else the first). Read once, when first used.
using System;
using System.Collections.Specialized;
using System.Configuration.Provider;
using System.Linq;
using System.Xml;

namespace Sitecore.Configuration
{
    public class ProviderHelper<TProvider, TCollection> where TProvider : ProviderBase where TCollection : ProviderCollection, new()
    {
        private readonly string sectionName;
        private readonly Lazy<TCollection> providers;

        public ProviderHelper(string sectionName)
        {
            this.sectionName = sectionName;
            providers = new Lazy<TCollection>(Read);
        }

        public TProvider Provider
        {
            get
            {
                var section = (XmlElement)Factory.GetConfigNode(sectionName, true);
                string name = section.GetAttribute("defaultProvider");
                return (TProvider)(string.IsNullOrEmpty(name) ? Providers.Cast<ProviderBase>().FirstOrDefault() : Providers[name]);
            }
        }

        public TCollection Providers
        {
            get { return providers.Value; }
        }

        private TCollection Read()
        {
            var collection = new TCollection();
            foreach (XmlElement node in Factory.GetConfigNode(sectionName + "/providers", true).SelectNodes("add").OfType<XmlElement>())
            {
                var provider = (ProviderBase)Activator.CreateInstance(Type.GetType(node.GetAttribute("type"), true));
                var attributes = new NameValueCollection();
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    if (attribute.Name != "name" && attribute.Name != "type")
                        attributes[attribute.Name] = attribute.Value;
                }
                provider.Initialize(node.GetAttribute("name"), attributes);
                collection.Add(provider);
            }
            return collection;
        }
    }
}
