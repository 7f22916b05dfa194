/*
 * Lists content kinds; All is zero, so it is the default value.
 */
namespace Sitecore.Ooyala.Manager.Enums
{
    public enum ContentType
    {
        All,
        MediaElements,
        Channel,
        Video,
        Players,
        Label
    }
}
