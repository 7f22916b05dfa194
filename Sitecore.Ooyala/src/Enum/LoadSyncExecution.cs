namespace Sitecore.Ooyala.Enum
{
    /// <summary>The load sync execution.</summary>
    public enum LoadSyncExecution
    {
        /// <summary>The as sync operation.</summary>
        AsSyncOperation, 

        /// <summary>The load operation.</summary>
        AsLoadOperation
    }
}
