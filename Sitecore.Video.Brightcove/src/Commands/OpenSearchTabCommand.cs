/*
 * Opens the Brightcove search page as a closable editor tab for the one selected item, or switches
 * to that tab if it is already open. Execute decides which, and ShowEditorTab builds the page URL
 * from the item's URI and content database and sends a ShowEditorTab script to the client.
 */
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Resources;
using Sitecore.Shell.Framework.Commands;
using Sitecore.Text;
using Sitecore.Web;
using Sitecore.Web.UI.Framework.Scripts;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Video.Brightcove.Commands
{
    public class OpenSearchTabCommand : Command
    {
        public override void Execute(CommandContext context)
        {
            Assert.ArgumentNotNull(context, "context");
            // A selection of zero or several items does nothing, because ShowEditorTab reads only
            // Items[0].
            if (context.Items.Length != 1)
            {
                return;
            }
            // When the posted scEditorTabs value already contains the command name, the existing
            // SearchTab is activated so that a second copy is not opened.
            if (WebUtil.GetFormValue("scEditorTabs").Contains(CommandName))
            {
                SheerResponse.Eval("scContent.onEditorTabClick(null, null, 'SearchTab')");
                return;
            }
            this.ShowEditorTab(context);
        }

        protected virtual string CommandName
        {
            get { return "brightcove:SearchTab"; }
        }

        protected virtual void ShowEditorTab(CommandContext context)
        {
            UrlString urlString = new UrlString("/sitecore modules/Shell/Brightcove/Media Folder/BrightcoveSearchTab.aspx");
            context.Items[0].Uri.AddToUrlString(urlString);
            UIUtil.AddContentDatabaseParameter(urlString);
            ShowEditorTab showEditorTab = new ShowEditorTab
            {
                Command = CommandName,
                Header = Translate.Text("Search Tab"),
                Icon = Images.GetThemedImageSource("BusinessV2/16x16/data_view.png"),
                Url = urlString.ToString(),
                Id = "SearchTab",
                Closeable = true
            };
            SheerResponse.Eval(showEditorTab.ToString());
        }
    }
}
