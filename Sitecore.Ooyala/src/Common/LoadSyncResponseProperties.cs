using System.Collections.Generic;

namespace Sitecore.Ooyala.Common
{
    /// <summary>
    /// The JSON answer of the Ooyala HTTP handler about a load or sync process: its last action,
    /// its error, its status (LoadUtil.GetStatusCode) and its messages.
    /// </summary>
    public class LoadSyncResponseProperties
    {
        /// <summary>
        /// The status of a process that runs (ProcessStatus.InProcess).
        /// </summary>
        public const int Processing = 1;

        public LoadSyncResponseProperties()
        {
            Logs = new List<string>();
        }

        public string Error { get; set; }

        public string Action { get; set; }

        public int Status { get; set; }

        public List<string> Logs { get; private set; }
    }
}
