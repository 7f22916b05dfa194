/*
 * Chooses whether work runs as a sync operation or a load operation.
 */
namespace Sitecore.Ooyala.Manager.Enums
{
    public enum LoadSyncExecution
    {
        AsSyncOperation,
        AsLoadOperation
    }
}
