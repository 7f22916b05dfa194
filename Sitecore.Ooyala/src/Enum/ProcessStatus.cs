namespace Sitecore.Ooyala.Enum
{
    /// <summary>The process status.</summary>
    public enum ProcessStatus
    {
        /// <summary>The in process.</summary>
        InProcess, 

        /// <summary>The finished.</summary>
        Finished,

        /// <summary>The failed.</summary>
        Failed,

        /// <summary>The existing.</summary>
        Existing,
    }
}
