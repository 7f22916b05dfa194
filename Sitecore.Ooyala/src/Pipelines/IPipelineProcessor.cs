namespace Sitecore.Ooyala.Pipelines
{
    using global::Sitecore.Pipelines;

    /// <summary>
    /// Interface for pipeline processor
    /// </summary>
    /// <typeparam name="TArgs">Pipeline Arguments Type</typeparam>
    public interface IPipelineProcessor<in TArgs> where TArgs : PipelineArgs
    {
        /// <summary>
        /// The process method
        /// </summary>
        /// <param name="args"> The arguments </param>
        void Process(TArgs args);
    }
}
