/*
 * A serializable name and value pair carried in a queue item's field list.
 */
using System;
using System.Collections.Generic;
using Sitecore.Data.Items;

namespace Sitecore.Video.Brightcove.Queue
{
    [Serializable]
    public class BrightcoveQueueField
    {
        public string Name;
        public string Value;

        /// <summary>
        /// Both fields start as empty strings rather than null.
        /// </summary>
        public BrightcoveQueueField()
        {
            this.Name = string.Empty;
            this.Value = string.Empty;
        }

        public BrightcoveQueueField(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }
    }

}
