// Stand-in for the host's shell (continued): a rule action applied to an item, as the rules engine
// applies the actions of a rule whose conditions hold.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Sitecore;
using Sitecore.Data.Items;
using Sitecore.Rules;

namespace Host
{
    public static partial class Program
    {
        /// <summary>rule ACTION ITEM [Name=Value ...]: the action item's class (its Type field; a generic
        /// action is made for RuleContext) with the given properties, applied to the item while it is
        /// being edited; prints the item.</summary>
        private static int Rule(string actionPath, string itemPath, string[] properties)
        {
            Item action = Context.ContentDatabase.GetItem(actionPath);
            Item item = Context.ContentDatabase.GetItem(itemPath);
            if (action == null || item == null)
                return NotFound(action == null ? actionPath : itemPath);
            Type type = Type.GetType(action["Type"]) ?? Type.GetType(Regex.Replace(action["Type"], "^([^,]+)", "$1`1"), true);
            if (type.IsGenericTypeDefinition)
                type = type.MakeGenericType(typeof(RuleContext));
            object instance = Activator.CreateInstance(type);
            foreach (string property in properties)
                type.GetProperty(property.Substring(0, property.IndexOf('='))).SetValue(instance, property.Substring(property.IndexOf('=') + 1));
            item.Editing.BeginEdit();
            type.GetMethod("Apply").Invoke(instance, new object[] { new RuleContext { Item = item } });
            if (item.Editing.IsEditing)
                item.Editing.EndEdit();
            Console.WriteLine("rule: {0} ({1})", action.Name, action["Text"]);
            Print(Context.ContentDatabase.GetItem(item.ID), 0);
            return 0;
        }
    }
}
