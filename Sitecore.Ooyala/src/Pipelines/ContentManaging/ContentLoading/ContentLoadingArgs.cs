/*
 * Load-pipeline arguments that add RootItem, the folder that the root-creation steps set and the
 * loading steps fill.
 */
using Sitecore.Data.Items;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentLoading
{
    public class ContentLoadingArgs : ContentManagingArgs
    {
        public ContentLoadingArgs(Data.ID accountItemID, string apiKey, string apiSecret)
            : base(accountItemID, apiKey, apiSecret)
        {

        }
        public Item RootItem { get; set; }
    }
}
