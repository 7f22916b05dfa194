// Stand-in for the host's configuration reader: App_Config/Sitecore.config merged with every
// App_Config/Include/*.config (in name order) under <sitecore>, with $(name) sc.variables replaced.
// An include element matches the base element of the same name and the same "name" or "id"
// attribute; one without those attributes matches by name alone when it has child elements and no
// "type" (a container such as <pipelines>), and is added at the end otherwise (a processor, a handler,
// an agent), unless it names its place with patch:before, patch:after or patch:instead (an XPath among
// its siblings, namespace http://www.sitecore.net/xmlconfig/).
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace Sitecore.Configuration
{
    public static class ConfigReader
    {
        private const string PatchNamespace = "http://www.sitecore.net/xmlconfig/";
        private static readonly object Sync = new object();
        private static XmlDocument configuration;
        private static string webRoot;

        /// <summary>The web root: SITECORE_WEBROOT, else the nearest folder up from the program that holds App_Config/Sitecore.config, or its Website/ subfolder.</summary>
        public static string WebRoot
        {
            get
            {
                if (webRoot != null)
                    return webRoot;
                string root = Environment.GetEnvironmentVariable("SITECORE_WEBROOT");
                for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); root == null && dir != null; dir = dir.Parent)
                {
                    if (File.Exists(Path.Combine(dir.FullName, "App_Config", "Sitecore.config")))
                        root = dir.FullName;
                    else if (File.Exists(Path.Combine(dir.FullName, "Website", "App_Config", "Sitecore.config")))
                        root = Path.Combine(dir.FullName, "Website");
                }
                if (root == null)
                    throw new InvalidOperationException("No web root: App_Config/Sitecore.config was not found above " + AppDomain.CurrentDomain.BaseDirectory);
                return webRoot = Path.GetFullPath(root);
            }
        }

        public static string MapPath(string path)
        {
            return Path.Combine(WebRoot, path.Replace('\\', '/').TrimStart('~', '/'));
        }

        public static XmlDocument GetConfiguration()
        {
            lock (Sync)
            {
                if (configuration == null)
                    configuration = Load();
                return configuration;
            }
        }

        public static XmlNode GetConfigNode(string xpath)
        {
            return GetConfiguration().SelectSingleNode("/configuration/sitecore/" + xpath);
        }

        private static XmlDocument Load()
        {
            var document = new XmlDocument();
            document.Load(MapPath("App_Config/Sitecore.config"));
            XmlNode sitecore = document.SelectSingleNode("/configuration/sitecore");
            string include = MapPath("App_Config/Include");
            if (Directory.Exists(include))
            {
                foreach (string file in Directory.GetFiles(include, "*.config", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    var patch = new XmlDocument();
                    patch.Load(file);
                    XmlNode patchRoot = patch.SelectSingleNode("/configuration/sitecore");
                    if (patchRoot != null)
                        Merge(sitecore, patchRoot);
                }
            }
            ReplaceVariables(sitecore);
            return document;
        }

        private static void Merge(XmlNode target, XmlNode patch)
        {
            foreach (XmlElement element in patch.ChildNodes.OfType<XmlElement>())
            {
                XmlAttribute place = element.Attributes.OfType<XmlAttribute>().FirstOrDefault(a => a.NamespaceURI == PatchNamespace);
                if (place != null)
                {
                    Place(target, element, place);
                    continue;
                }
                XmlElement match = FindMatch(target, element);
                if (match == null)
                {
                    target.AppendChild(target.OwnerDocument.ImportNode(element, true));
                    continue;
                }
                foreach (XmlAttribute attribute in element.Attributes)
                    match.SetAttribute(attribute.Name, attribute.Value);
                if (element.ChildNodes.OfType<XmlElement>().Any())
                    Merge(match, element);
                else if (!string.IsNullOrEmpty(element.InnerText))
                    match.InnerText = element.InnerText;
            }
        }

        /// <summary>Puts the element before, after or instead of the first sibling that the XPath selects (at the end when none).</summary>
        private static void Place(XmlNode target, XmlElement element, XmlAttribute place)
        {
            var added = (XmlElement)target.OwnerDocument.ImportNode(element, true);
            added.RemoveAttribute(place.LocalName, PatchNamespace);
            XmlNode sibling = target.SelectSingleNode(place.Value);
            if (sibling == null)
                target.AppendChild(added);
            else if (place.LocalName == "before")
                target.InsertBefore(added, sibling);
            else if (place.LocalName == "after")
                target.InsertAfter(added, sibling);
            else
                target.ReplaceChild(added, sibling);
        }

        private static XmlElement FindMatch(XmlNode target, XmlElement element)
        {
            string key = element.HasAttribute("name") ? "name" : element.HasAttribute("id") ? "id" : null;
            var candidates = target.ChildNodes.OfType<XmlElement>().Where(e => e.Name == element.Name);
            if (key != null)
                return candidates.FirstOrDefault(e => e.GetAttribute(key) == element.GetAttribute(key));
            return element.ChildNodes.OfType<XmlElement>().Any() && !element.HasAttribute("type") ? candidates.FirstOrDefault() : null;
        }

        private static void ReplaceVariables(XmlNode sitecore)
        {
            var variables = sitecore.SelectNodes("sc.variable").OfType<XmlElement>().ToDictionary(e => e.GetAttribute("name"), e => e.GetAttribute("value"));
            foreach (XmlAttribute attribute in sitecore.SelectNodes("//@*"))
            {
                foreach (var variable in variables)
                    attribute.Value = attribute.Value.Replace("$(" + variable.Key + ")", variable.Value);
            }
        }
    }
}
