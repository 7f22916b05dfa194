using System;
using System.Collections.Generic;
using Sitecore.Data.Items;
using Sitecore.Data;

namespace Sitecore.Video.Brightcove.Queue
{
    /// <summary>
    /// Used to send parameters to the video queue method.
    /// </summary>
    public class VideoQueueItemParameters
    {
        /// <summary>
        /// This is a plain holder of values; this class performs no checks on any property.
        /// </summary>
        public VideoQueueActions Action { get; set; }

        public Item Item { get; set; }

        public List<BrightcoveQueueField> QueueFields { get; set; }

        public long PublisherId { get; set; }

        public Database Database { get; set; }
    }
}
