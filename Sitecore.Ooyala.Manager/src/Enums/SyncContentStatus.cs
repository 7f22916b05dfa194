/*
 * Outcomes of a sync run; EmptyQueue is zero and so the default.
 */
namespace Sitecore.Ooyala.Manager.Enums
{
    public enum SyncContentStatus
    {
        EmptyQueue,
        Error,
        Success
    }
}
