// Stand-in for the host's page editor actions (the executePageEditorAction pipeline): inserting a
// rendering adds it, with its datasource, to a placeholder of the device's layout that the page editor
// holds. The stand-in's base configuration holds this processor; the caller stores the layout.
using Sitecore.Data.Items;
using Sitecore.Layouts;

namespace Sitecore.Pipelines.ExecutePageEditorAction
{
    public interface IInsertRenderingArgs
    {
        Item RenderingItem { get; }

        string PlaceholderKey { get; }

        Item Datasource { get; }

        DeviceDefinition Device { get; }
    }

    public class ExecutePageEditorActionArgs : PipelineArgs, IInsertRenderingArgs
    {
        public Item RenderingItem { get; set; }

        public string PlaceholderKey { get; set; }

        public Item Datasource { get; set; }

        public DeviceDefinition Device { get; set; }
    }

    public class InsertRendering
    {
        public virtual void Process(PipelineArgs args)
        {
            var insert = args as IInsertRenderingArgs;
            if (insert == null || insert.RenderingItem == null)
                return;
            insert.Device.AddRendering(new RenderingDefinition
            {
                ItemID = insert.RenderingItem.ID.ToString(),
                Placeholder = insert.PlaceholderKey,
                Datasource = insert.Datasource == null ? null : insert.Datasource.ID.ToString()
            });
        }
    }
}
