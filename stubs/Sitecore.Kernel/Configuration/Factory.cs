// Stand-in for the host's object factory: databases and objects made from configuration nodes.
// An object node names its class in "type" (or another node in "ref"), its constructor arguments in
// <param> children, and its properties in the other children; a child with hint="list:Method" calls
// Method once for each of its own children.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml;
using Sitecore.Data;

namespace Sitecore.Configuration
{
    public static class Factory
    {
        private static readonly Dictionary<string, Database> Databases = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<XmlNode, object> Shared = new Dictionary<XmlNode, object>();

        public static Database GetDatabase(string name)
        {
            return GetDatabase(name, true);
        }

        public static Database GetDatabase(string name, bool assert)
        {
            lock (Databases)
            {
                Database database;
                if (!Databases.TryGetValue(name, out database) && GetConfigNode("databases/database[@id='" + name + "']", assert) != null)
                    Databases[name] = database = new Database(name);
                return database;
            }
        }

        public static Sitecore.Sites.SiteContext GetSite(string name)
        {
            return Sitecore.Sites.SiteContextFactory.GetSiteContext(name);
        }

        public static Sitecore.Xml.XPath.ItemNavigator CreateItemNavigator(Sitecore.Data.Items.Item item)
        {
            return new Sitecore.Xml.XPath.ItemNavigator(item);
        }

        public static XmlNode GetConfigNode(string xpath)
        {
            return GetConfigNode(xpath, false);
        }

        public static XmlNode GetConfigNode(string xpath, bool assert)
        {
            XmlNode node = ConfigReader.GetConfigNode(xpath);
            if (node == null && assert)
                throw new InvalidOperationException("Could not find configuration node: " + xpath);
            return node;
        }

        public static object CreateObject(string configPath, bool assert)
        {
            XmlNode node = GetConfigNode(configPath, assert);
            return node == null ? null : CreateObject(node, assert);
        }

        public static object CreateObject(XmlNode node, bool assert)
        {
            var element = (XmlElement)node;
            if (element.HasAttribute("ref"))
                return CreateObject(element.GetAttribute("ref"), assert);
            Type type = Type.GetType(element.GetAttribute("type"), assert);
            if (type == null)
                return null;
            object[] parameters = element.SelectNodes("param").Cast<XmlNode>().Select(p => (object)p.InnerText).ToArray();
            object result = Activator.CreateInstance(type, parameters);
            foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>().Where(e => e.Name != "param"))
                Assign(result, child);
            return result;
        }

        private static void Assign(object target, XmlElement element)
        {
            const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;
            string hint = element.GetAttribute("hint");
            // Only list: hints are honoured in this stub. Sitecore's factory also understands
            // others, such as raw:, which passes the node itself to the method. Here any other
            // hint falls through to setting a member named like the element.
            if (hint.StartsWith("list:", StringComparison.Ordinal))
            {
                foreach (XmlElement item in element.ChildNodes.OfType<XmlElement>())
                    Invoke(target, hint.Substring(5), IsObjectNode(item) ? CreateObject(item, true) : item.InnerText);
                return;
            }
            PropertyInfo property = target.GetType().GetProperty(element.Name, Flags);
            FieldInfo field = property == null ? target.GetType().GetField(element.Name, Flags) : null;
            Type memberType = property != null ? property.PropertyType : field != null ? field.FieldType : null;
            if (memberType == null)
                throw new InvalidOperationException("No member " + element.Name + " on " + target.GetType().FullName);
            object value = IsObjectNode(element) ? CreateObject(element, true) : TypeDescriptor.GetConverter(memberType).ConvertFromInvariantString(element.InnerText);
            if (property != null)
                property.SetValue(target, value);
            else
                field.SetValue(target, value);
        }

        /// <summary>The object of a node that is made once and then kept, as pipeline processors and event handlers are.</summary>
        internal static object GetSharedObject(XmlNode node)
        {
            lock (Shared)
            {
                object result;
                if (!Shared.TryGetValue(node, out result))
                    Shared[node] = result = CreateObject(node, true);
                return result;
            }
        }

        /// <summary>Calls a public or non-public instance method, passing on what it throws.</summary>
        internal static object Invoke(object target, string methodName, params object[] parameters)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return method.Invoke(target, parameters);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static bool IsObjectNode(XmlElement element)
        {
            return element.HasAttribute("type") || element.HasAttribute("ref");
        }
    }
}
