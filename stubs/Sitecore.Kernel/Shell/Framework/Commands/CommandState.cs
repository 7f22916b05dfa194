// Stand-in for the host's command states: how the shell shows a command (its button) for the selection.
namespace Sitecore.Shell.Framework.Commands
{
    public enum CommandState
    {
        Enabled,
        Hidden
    }
}
