// Stand-in for the host's user options: each is a value of the user's registry, with a default.
using Sitecore.Web.UI.HtmlControls;

namespace Sitecore.Shell
{
    public static class UserOptions
    {
        public static class ContentEditor
        {
            /// <summary>Whether collapsed sections still render their fields (default true).</summary>
            public static bool RenderCollapsedSections
            {
                get { return Registry.GetString("/Current_User/UserOptions.ContentEditor.RenderCollapsedSections") != "false"; }
            }
        }
    }
}
