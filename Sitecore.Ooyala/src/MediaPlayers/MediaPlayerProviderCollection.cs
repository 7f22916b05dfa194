using Sitecore.Ooyala.Common.Providers;

namespace Sitecore.Ooyala.MediaPlayers
{
    /// <summary>
    /// Providers of the MediaPlayer.
    /// </summary>
    public class MediaPlayerProviderCollection : ProviderCollection<MediaPlayerProvider> { }
}
