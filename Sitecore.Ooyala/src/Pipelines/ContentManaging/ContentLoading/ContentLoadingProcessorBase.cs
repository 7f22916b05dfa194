/*
 * Base for processors that take ContentLoadingArgs; each subclass implements Process.
 */
namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentLoading
{
    public abstract class ContentLoadingProcessorBase : IPipelineProcessor<ContentLoadingArgs>
    {
        public abstract void Process(ContentLoadingArgs args);
    }
}
