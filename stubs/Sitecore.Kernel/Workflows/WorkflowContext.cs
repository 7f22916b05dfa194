// Stand-in for the host's workflow context (Context.Workflow): items added through it start in no
// workflow, as the stand-in has none, so adding is the plain add from a template or a branch.
using System.Linq;
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.Workflows
{
    public class WorkflowContext
    {
        public Item AddItem(string name, TemplateItem template, Item parent)
        {
            return parent.Add(name, template);
        }

        /// <summary>Copies the branch's item (its first child) and its subtree under the parent, named name.</summary>
        public Item AddItem(string name, BranchItem branch, Item parent)
        {
            Item source = branch.InnerItem.Children.FirstOrDefault();
            return source == null ? null : Copy(source, name, parent);
        }

        private static Item Copy(Item source, string name, Item parent)
        {
            Item copy = parent.Add(name, new TemplateID(source.TemplateID));
            copy.Editing.BeginEdit();
            foreach (var field in source.Fields.Where(f => f.HasValue))
                copy[field.ID] = field.Value;
            copy.Editing.EndEdit();
            foreach (Item child in source.Children)
                Copy(child, child.Name, copy);
            return copy;
        }
    }
}
