// Stand-in for the host's page editor command that inserts a rendering (parameters: rendering, its
// item's ID or path; placeholder; datasource). Without a datasource it asks the getRenderingDatasource
// pipeline for the datasource dialog and opens it; the dialog's answer comes back as the datasource
// (none, or null: nothing is inserted). With one it runs the executePageEditorAction pipeline on the
// item's layout (device Default) and stores the layout, as the page editor does when it saves. All in
// the request's session (the console host has no request: then one of its own, with a new session).
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Sitecore.Data.Items;
using Sitecore.Layouts;
using Sitecore.Pipelines;
using Sitecore.Pipelines.ExecutePageEditorAction;
using Sitecore.Pipelines.GetRenderingDatasource;
using Sitecore.Shell.Framework.Commands;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Shell.Applications.WebEdit.Commands
{
    public class AddRendering : Command
    {
        public override void Execute(CommandContext context)
        {
            Item item = context.Items[0];
            Item rendering = item.Database.GetItem(context.Parameters["rendering"]);
            if (rendering == null)
            {
                SheerResponse.Alert("No rendering " + context.Parameters["rendering"]);
                return;
            }
            HttpContext request = HttpContext.Current;
            if (request == null)
            {
                HttpContext.Current = new HttpContext(new HttpRequest(string.Empty, "http://127.0.0.1/", string.Empty), new HttpResponse(TextWriter.Null));
                SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer(Guid.NewGuid().ToString("N"), new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            }
            try
            {
                string datasource = context.Parameters["datasource"];
                if (string.IsNullOrEmpty(datasource))
                {
                    var datasourceArgs = new GetRenderingDatasourceArgs(rendering) { ContextItemPath = item.Paths.FullPath };
                    CorePipeline.Run("getRenderingDatasource", datasourceArgs);
                    if (!string.IsNullOrEmpty(datasourceArgs.DialogUrl))
                    {
                        SheerResponse.ShowModalDialog(datasourceArgs.DialogUrl);
                        datasource = Context.ClientPage.NextAnswer();
                        if (datasource == null || datasource == "null")
                            return;
                    }
                }
                LayoutDefinition layout = LayoutDefinition.Parse(item["__Renderings"]);
                var args = new ExecutePageEditorActionArgs
                {
                    RenderingItem = rendering,
                    PlaceholderKey = context.Parameters["placeholder"],
                    Datasource = string.IsNullOrEmpty(datasource) ? null : item.Database.GetItem(datasource),
                    Device = layout.GetDevice(item.Database.GetItem("/sitecore/layout/Devices/Default").ID.ToString())
                };
                CorePipeline.Run("executePageEditorAction", args);
                item.Editing.BeginEdit();
                item["__Renderings"] = layout.ToXml();
                item.Editing.EndEdit();
            }
            finally
            {
                HttpContext.Current = request;
            }
        }
    }
}
