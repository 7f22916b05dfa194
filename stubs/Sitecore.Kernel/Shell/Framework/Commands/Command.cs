// Stand-in for the host's shell commands: <commands><command name="..." type="..."/></commands>; a
// command runs on the items selected in the content editor (CommandContext).
using System.Collections.Specialized;
using System.Xml;
using Sitecore.Configuration;
using Sitecore.Data.Items;

namespace Sitecore.Shell.Framework.Commands
{
    public abstract class Command
    {
        public abstract void Execute(CommandContext context);

        /// <summary>The command's icon; the stand-in's commands have none of their own, so the one given.</summary>
        public virtual string GetIcon(CommandContext context, string icon)
        {
            return icon;
        }

        /// <summary>Whether the shell shows and runs the command for the selection: enabled unless the command says otherwise.</summary>
        public virtual CommandState QueryState(CommandContext context)
        {
            return CommandState.Enabled;
        }
    }

    public class CommandContext
    {
        public CommandContext(Item[] items)
        {
            Items = items;
            Parameters = new NameValueCollection();
        }

        public Item[] Items { get; private set; }

        public NameValueCollection Parameters { get; private set; }
    }

    public static class CommandManager
    {
        /// <summary>The command of that name in the configuration, or null.</summary>
        public static Command GetCommand(string name)
        {
            XmlNode node = Factory.GetConfigNode("commands/command[@name='" + name + "']");
            return node == null ? null : (Command)Factory.GetSharedObject(node);
        }
    }
}
