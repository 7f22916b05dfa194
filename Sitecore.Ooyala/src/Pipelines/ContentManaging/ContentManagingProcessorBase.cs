namespace Sitecore.Ooyala.Pipelines.ContentManaging
{
    /// <summary>
    /// Content managing processor base class
    /// </summary>
    public abstract class ContentManagingProcessorBase : IPipelineProcessor<ContentManagingArgs>
    {
        /// <summary>
        /// Content managing processor abstract implementation
        /// </summary>
        /// <param name="args">Content managing arguments</param>
        public abstract void Process(ContentManagingArgs args);
    }
}
