// Stand-in for the host's content editor rendering (the renderContentEditor pipeline): its processors
// add the editor's sections for an item to a parent control. The stand-in's base configuration holds
// the default processor, RenderStandardContentEditor: one section for each section of the item's
// template, with the value of each field that is not a standard one ("__" names, the Standard
// template's), or the control of its field type.
using System;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Xml;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Data.Templates;
using Sitecore.Pipelines;

namespace Sitecore.Shell.Applications.ContentEditor.Pipelines.RenderContentEditor
{
    public class RenderContentEditorArgs : PipelineArgs
    {
        public Item Item { get; set; }

        public Control Parent { get; set; }

        public EditorFormatter EditorFormatter { get; set; }
    }

    public class RenderStandardContentEditor
    {
        public void Process(RenderContentEditorArgs args)
        {
            if (args.Item.TemplateDefinition == null)
                return;
            var sections = args.Item.TemplateDefinition.GetFields().Where(f => !f.Name.StartsWith("__") && f.Template.ID != TemplateIDs.StandardTemplate).GroupBy(f => args.Item.Database.GetItem(f.ID).Parent.Name);
            foreach (var section in sections)
            {
                args.EditorFormatter.RenderSectionBegin(args.Parent, section.Key, section.Key, section.Key, string.Empty, false, true);
                foreach (var field in section)
                {
                    Control control = GetFieldControl(args.Item, field);
                    if (control == null)
                    {
                        args.EditorFormatter.AddLiteralControl(args.Parent, string.Format("<div class=\"scEditorFieldLabel\">{0}:</div><input class=\"scContentControl\" value=\"{1}\" />", HttpUtility.HtmlEncode(field.Name), HttpUtility.HtmlEncode(args.Item[field.ID])));
                        continue;
                    }
                    args.EditorFormatter.AddLiteralControl(args.Parent, string.Format("<div class=\"scEditorFieldLabel\">{0}:</div>", HttpUtility.HtmlEncode(field.Name)));
                    args.Parent.Controls.Add(control);
                }
                args.EditorFormatter.RenderSectionEnd(args.Parent, true, false);
            }
        }

        /// <summary>The control of a field whose type (an item of the core database's /sitecore/system/Field
        /// types, by name) names one in its Control field ("prefix:Class", the prefix's source in
        /// &lt;controlSources&gt;): made with the field's ID, value, item and source, and loaded.</summary>
        private static Control GetFieldControl(Item item, TemplateField field)
        {
            Item types = Database.GetDatabase("core").GetItem("/sitecore/system/Field types");
            Item type = types == null || field.Type.Length == 0 ? null : types.Axes.GetDescendants().FirstOrDefault(t => t.Name.Equals(field.Type, StringComparison.OrdinalIgnoreCase) && t["Control"].Contains(":"));
            if (type == null)
                return null;
            string[] name = type["Control"].Split(':');
            var source = (XmlElement)Factory.GetConfigNode("controlSources/source[@prefix='" + name[0] + "']", true);
            var control = (Web.UI.HtmlControls.Control)Activator.CreateInstance(Type.GetType(source.GetAttribute("namespace") + "." + name[1] + ", " + source.GetAttribute("assembly"), true));
            control.ID = "FIELD" + field.ID.ToShortID();
            control.Value = item[field.ID];
            foreach (var property in new[] { Tuple.Create("ItemID", item.ID.ToString()), Tuple.Create("Source", item.Database.GetItem(field.ID)["Source"]) })
            {
                PropertyInfo info = control.GetType().GetProperty(property.Item1);
                if (info != null)
                    info.SetValue(control, property.Item2);
            }
            Factory.Invoke(control, "OnLoad", EventArgs.Empty);
            return control;
        }
    }
}

namespace Sitecore.Shell.Applications.ContentEditor
{
    /// <summary>Writes the markup of the editor's sections: a caption, then a panel that holds the fields when rendered.</summary>
    public class EditorFormatter
    {
        public void RenderSectionBegin(Control parent, string controlId, string sectionName, string caption, string icon, bool isCollapsed, bool renderFields)
        {
            AddLiteralControl(parent, string.Format("<div id=\"{0}\" class=\"scEditorSectionCaption{1}\" data-section=\"{2}\"><img src=\"{3}\" />{4}</div><div class=\"scEditorSectionPanel\"{5}>",
                controlId, isCollapsed ? "Collapsed" : "Expanded", HttpUtility.HtmlAttributeEncode(sectionName), HttpUtility.HtmlAttributeEncode(icon.Length == 0 ? icon : Resources.Images.GetThemedImageSource(icon)), HttpUtility.HtmlEncode(caption), isCollapsed ? " style=\"display:none\"" : string.Empty));
        }

        public void RenderSectionEnd(Control parent, bool renderFields, bool isCollapsed)
        {
            AddLiteralControl(parent, "</div>");
        }

        public void AddLiteralControl(Control parent, string text)
        {
            parent.Controls.Add(new LiteralControl(text));
        }
    }
}
