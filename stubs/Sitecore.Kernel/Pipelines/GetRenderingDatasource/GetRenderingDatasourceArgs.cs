// Stand-in for the host's getRenderingDatasource pipeline: which dialog lets the editor choose the
// datasource of a rendering. The stand-in's base configuration holds the default processor, which gives
// the host's dialog to select an item below the rendering's "Datasource Location" (else the content
// item), on the client's content database.
using Sitecore.Data.Items;
using Sitecore.Text;

namespace Sitecore.Pipelines.GetRenderingDatasource
{
    public class GetRenderingDatasourceArgs : PipelineArgs
    {
        public GetRenderingDatasourceArgs(Item renderingItem)
        {
            RenderingItem = renderingItem;
        }

        public Item RenderingItem { get; private set; }

        /// <summary>The path of the item that the rendering goes on.</summary>
        public string ContextItemPath { get; set; }

        /// <summary>The datasource dialog's URL; empty when none is to be shown.</summary>
        public string DialogUrl { get; set; }
    }

    public class GetDialogUrl
    {
        public void Process(GetRenderingDatasourceArgs args)
        {
            string root = args.RenderingItem["Datasource Location"];
            var url = new UrlString("/sitecore/shell/default.aspx?xmlcontrol=Sitecore.Shell.Applications.Dialogs.SelectRenderingDatasource");
            url["ro"] = root.Length > 0 ? root : args.ContextItemPath ?? string.Empty;
            url["id"] = args.RenderingItem.ID.ToString();
            args.DialogUrl = url.ToString();
        }
    }
}
