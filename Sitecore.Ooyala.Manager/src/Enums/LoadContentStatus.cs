/*
 * Outcomes of a content load; Error is zero and so the default.
 */
namespace Sitecore.Ooyala.Manager.Enums
{
    public enum LoadContentStatus
    {
        Error ,
        Success,
        PlayersEmpty,
        PlayersAndChannelsEmpty,
        PlayersAndVideoEmpty,
        Empty ,
    }
}
