#region Using

using Sitecore.Diagnostics;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Items
{
    /// <summary>
    /// Processor to ignore standard values items created when templates are created.
    /// </summary>
    public class IgnoreStandardValuesItem
    {
        #region Processor

        /// <summary>
        /// Processes the specified args.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <exception cref="System.ArgumentNullException">args</exception>
        public virtual void Process(BrightcoveItemEventArgs args)
        {
            // Standard values items are created along with their templates and must never be
            // synced, so the whole pipeline stops for them.
            Assert.ArgumentNotNull(args, "args");

            if (args.Item != null && args.Item.Name == "__Standard Values")
            {
                args.AbortPipeline();
            }
        }

        #endregion
    }
}
