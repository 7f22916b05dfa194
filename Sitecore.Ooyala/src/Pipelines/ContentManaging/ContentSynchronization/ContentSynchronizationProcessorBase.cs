namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization
{
    /// <summary>
    /// Content synchronization processor base class
    /// </summary>
    public abstract class ContentSynchronizationProcessorBase : IPipelineProcessor<ContentSynchronizationArgs>
    {
        /// <summary>
        /// Content synchronization processor abstract implementation
        /// </summary>
        /// <param name="args">Content synchronization arguments</param>
        public abstract void Process(ContentSynchronizationArgs args);
    }
}
