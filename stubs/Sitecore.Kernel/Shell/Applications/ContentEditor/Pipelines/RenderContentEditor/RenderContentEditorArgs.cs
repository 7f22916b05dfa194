// Stand-in for the host's content editor rendering (the renderContentEditor pipeline): its processors
// add the editor's sections for an item to a parent control. The stand-in's base configuration holds
// the default processor, RenderStandardContentEditor: one section for each section of the item's
// template, with the value of each field that is not a standard one ("__" names).
using System.Linq;
using System.Web;
using System.Web.UI;
using Sitecore.Data.Items;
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
            var sections = args.Item.TemplateDefinition.GetFields().Where(f => !f.Name.StartsWith("__")).GroupBy(f => args.Item.Database.GetItem(f.ID).Parent.Name);
            foreach (var section in sections)
            {
                args.EditorFormatter.RenderSectionBegin(args.Parent, section.Key, section.Key, section.Key, string.Empty, false, true);
                foreach (var field in section)
                    args.EditorFormatter.AddLiteralControl(args.Parent, string.Format("<div class=\"scEditorFieldLabel\">{0}:</div><input class=\"scContentControl\" value=\"{1}\" />", HttpUtility.HtmlEncode(field.Name), HttpUtility.HtmlEncode(args.Item[field.ID])));
                args.EditorFormatter.RenderSectionEnd(args.Parent, true, false);
            }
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
