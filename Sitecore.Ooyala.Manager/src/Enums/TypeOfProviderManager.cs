/*
 * Picks one of three provider managers: player, media or operation manager.
 */
namespace Sitecore.Ooyala.Manager.Enums
{
    public enum TypeOfProviderManager
    {
        PlayerMnager,
        MediaManager,
        OperationManager
    }
}
