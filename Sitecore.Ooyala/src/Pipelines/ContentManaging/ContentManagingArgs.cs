/*
 * Shared state for the content-managing pipelines: the account ID and credentials from the
 * request, the account's earlier credentials, the account item, the process name, the reply for
 * the client, the job and the execution type.
 */
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Ooyala.Common;
using Sitecore.Ooyala.Enum;
using Sitecore.Pipelines;
using Sitecore.Jobs;

namespace Sitecore.Ooyala.Pipelines.ContentManaging
{
    public class ContentManagingArgs : PipelineArgs
    {
        public ContentManagingArgs(ID accountItemID, string apiKey, string apiSecret)
        {
            AccountItemId = accountItemID;
            ApiKey = apiKey;
            ApiSecret = apiSecret;
        }

        public ID AccountItemId { get; set; }

        public string ApiKey { get; set; }

        public string ApiSecret { get; set; }

        public string PrevApiKey { get; set; }

        public string PrevApiSecret { get; set; }

        /// <summary>
        /// The constructor does not set this; the loading steps assert it is non-null, so it has to
        /// be filled before they run.
        /// </summary>
        public Item AccountItem { get; set; }

        public string ProcessName { get; set; }

        public LoadSyncResponseProperties Responce { get; set; }

        public Job Job { get; set; }

        public LoadSyncExecution ContentManagingType { get; set; }
    }
}
