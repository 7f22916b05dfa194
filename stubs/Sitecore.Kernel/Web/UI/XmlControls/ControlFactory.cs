// Stand-in for the host's XML controls (Sheer layouts). ControlFactory.GetControl finds the layout of a
// control name (<control><NAME>...</NAME></control>) in the folders of <controlSources>, makes its code
// beside (<CodeBeside Type>) and a control for each element with an ID: the element's name among the
// stand-in's HtmlControls and WebControls or, with a prefix, in the namespace and assembly of the
// source of that prefix. The element's attributes set the control's properties, and each control is
// bound to the form's field of its ID, as the host binds them. XmlControl runs the client page's
// requests: the first one (Load), then a postback with the values that the browser posts and the
// message of the button that was clicked, or a client event.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using Sitecore.Configuration;
using Sitecore.Web.UI.Sheer;
using Control = Sitecore.Web.UI.HtmlControls.Control;

namespace Sitecore.Web.UI.XmlControls
{
    public class XmlControl : Control
    {
        /// <summary>The controls made from the layout, in its order.</summary>
        public readonly List<Control> Bound = new List<Control>();

        public BaseForm CodeBeside { get; internal set; }

        /// <summary>The client page's first request: the form's OnLoad.</summary>
        public void Load()
        {
            Sitecore.Context.ClientPage.IsEvent = false;
            Sitecore.Context.ClientPage.Root = this;
            Factory.Invoke(CodeBeside, "OnLoad", EventArgs.Empty);
        }

        /// <summary>A postback: the browser posts each control's value (or the one given in values), the
        /// controls take their posted values, the form loads again, and On{message} handles the click. A
        /// message "Method(\"argument\", ...)" is a client event that calls the form's method, and
        /// "ControlId.Method(...)" one of that control.</summary>
        public void PostBack(NameValueCollection values, string message)
        {
            ClientPage page = Sitecore.Context.ClientPage;
            page.IsEvent = true;
            NameValueCollection form = page.ClientRequest.Form;
            Control[] controls = Descendants(this).OfType<Control>().Where(c => c.ID != null).ToArray();
            foreach (Control control in controls)
                form[control.PostKey] = control.Value ?? string.Empty;
            foreach (string key in values.AllKeys)
                form[key] = values[key];
            foreach (Control control in controls)
                control.Value = form[control.PostKey];
            Factory.Invoke(CodeBeside, "OnLoad", EventArgs.Empty);
            Match call = Regex.Match(message, @"^(?:(\w+)\.)?(\w+)\((.*)\)$");
            if (!call.Success)
            {
                Factory.Invoke(CodeBeside, "On" + message, this, EventArgs.Empty);
                return;
            }
            object target = call.Groups[1].Success ? (object)controls.First(c => c.ID == call.Groups[1].Value) : CodeBeside;
            Factory.Invoke(target, call.Groups[2].Value, Regex.Matches(call.Groups[3].Value, "\"([^\"]*)\"").Cast<Match>().Select(m => (object)m.Groups[1].Value).ToArray());
        }
    }

    public static class ControlFactory
    {
        /// <summary>The XML control of that name, or null when no control source holds it.</summary>
        public static XmlControl GetControl(string controlName)
        {
            XmlElement layout = FindLayout(controlName);
            if (layout == null)
                return null;
            var result = new XmlControl { ID = controlName };
            var codeBeside = (XmlElement)layout.SelectSingleNode(".//*[local-name()='CodeBeside']");
            if (codeBeside != null)
                result.CodeBeside = (BaseForm)Activator.CreateInstance(Type.GetType(codeBeside.GetAttribute("Type"), true));
            Build(layout, result, result);
            if (result.CodeBeside != null)
                Bind(result.CodeBeside, result.Bound);
            return result;
        }

        private static XmlElement FindLayout(string controlName)
        {
            XmlNode sources = Factory.GetConfigNode("controlSources");
            if (sources == null)
                return null;
            foreach (XmlElement source in sources.SelectNodes("source[@folder]"))
            {
                string folder = ConfigReader.MapPath(source.GetAttribute("folder"));
                if (!Directory.Exists(folder))
                    continue;
                foreach (string file in Directory.GetFiles(folder, "*.xml", source.GetAttribute("deep") == "true" ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                {
                    var document = new XmlDocument();
                    document.Load(file);
                    XmlElement layout = document.DocumentElement.LocalName == "control" ? document.DocumentElement.ChildNodes.OfType<XmlElement>().FirstOrDefault() : null;
                    if (layout != null && layout.LocalName.Equals(controlName, StringComparison.OrdinalIgnoreCase))
                        return layout;
                }
            }
            return null;
        }

        private static void Build(XmlElement element, System.Web.UI.Control parent, XmlControl root)
        {
            foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
            {
                System.Web.UI.Control holder = parent;
                if (child.HasAttribute("ID"))
                {
                    Control control = Create(child);
                    parent.Controls.Add(control);
                    root.Bound.Add(control);
                    holder = control;
                }
                Build(child, holder, root);
            }
        }

        private static Control Create(XmlElement element)
        {
            Type type;
            if (string.IsNullOrEmpty(element.Prefix))
            {
                Assembly host = typeof(Control).Assembly;
                type = host.GetType("Sitecore.Web.UI.HtmlControls." + element.LocalName) ?? host.GetType("Sitecore.Web.UI.WebControls." + element.LocalName);
            }
            else
            {
                var source = (XmlElement)Factory.GetConfigNode("controlSources/source[@prefix='" + element.Prefix + "']", true);
                type = Type.GetType(source.GetAttribute("namespace") + "." + element.LocalName + ", " + source.GetAttribute("assembly"));
            }
            if (type == null)
                throw new InvalidOperationException("Unknown control " + element.Name);
            var control = (Control)Activator.CreateInstance(type);
            foreach (XmlAttribute attribute in element.Attributes)
            {
                PropertyInfo property = type.GetProperty(attribute.LocalName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite && attribute.Prefix.Length == 0)
                    property.SetValue(control, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(attribute.Value));
            }
            return control;
        }

        /// <summary>Each field of the form (and of its base classes) gets the control whose ID is its name.</summary>
        private static void Bind(BaseForm form, List<Control> controls)
        {
            for (Type type = form.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Control control = controls.FirstOrDefault(c => c.ID == field.Name && field.FieldType.IsInstanceOfType(c));
                    if (control != null)
                        field.SetValue(form, control);
                }
            }
        }
    }
}
