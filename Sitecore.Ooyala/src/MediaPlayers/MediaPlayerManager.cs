using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Ooyala.Provider.Logic.Publish;

namespace Sitecore.Ooyala.MediaPlayers
{
    /// <summary>
    /// MediaPlayer Manager.
    /// </summary>
    public class MediaPlayerManager
	{
        /// <summary>
        /// Static constructor.
        /// </summary>
		static MediaPlayerManager()
		{
			// Provider and Providers are filled from the "ooyalaProviders/mediaPlayerManager"
			// configuration the first time the class is used.
			Initialize();
		}

        /// <summary>
        /// Gets the provider.
        /// </summary>
        public static MediaPlayerProvider Provider { get; set; }

        /// <summary>
        /// The providers
        /// </summary>
		private static MediaPlayerProviderCollection providers;

        /// <summary>
        /// Gets the providers.
        /// </summary>
        public static MediaPlayerProviderCollection Providers { get { return providers; } }

        /// <summary>
        /// Initializes MediaPlayer.
        /// </summary>
		private static void Initialize()
		{
			// Every static member below delegates to the default provider chosen by this helper.
			var helper = new ProviderHelper<MediaPlayerProvider, MediaPlayerProviderCollection>("ooyalaProviders/mediaPlayerManager");
			providers = helper.Providers;
			Provider = helper.Provider;
		}

        /// <summary>
		/// Edits the media player item.
		/// </summary>
		/// <param name="playerItem">The player item.</param>
		/// <param name="player">The media player.</param>
        public static void EditPlayerItem(Item playerItem, Player player)
		{
            // This copies the service's player settings onto the item and logs errors instead of
            // throwing.
            Provider.EditPlayerItem(playerItem, player);
		}
		
        /// <summary>
		/// Moves the Player to alphabet folder.
		/// </summary>
		/// <param name="accountItem">The account item.</param>
		/// <param name="playerItem">The item.</param>
		public static void MovePlayerToAlphabetFolder(Item accountItem, Item playerItem)
		{
			// If the account has no players folder, one is created under it first.
			Provider.MovePlayerToAlphabetFolder(accountItem, playerItem);
		}

        /// <summary>
		/// Creates the MediaPlayer in Ooyala.
		/// </summary>
		/// <param name="playerItem">The PlayerItem item.</param>
		/// <returns>id</returns>
        public static string Create(Item playerItem)
		{
            // This returns the new player ID, or an empty string when nothing was created or
            // filed.
            return Provider.Create(playerItem);
		}

        /// <summary>
		/// Edits the MediaPlayer in Ooyala.
		/// </summary>
		/// <param name="playerItem">The PlayerItem item.</param>
        public static bool Edit(Item playerItem)
		{
		    // This returns false only when an exception occurred. Items without a player ID count
		    // as success.
		    return Provider.Edit(playerItem);
		}

        /// <summary>
		/// Deletes the MediaPlayer in Ooyala.
		/// </summary>
		/// <param name="playerItem">The PlayerItem item.</param>
        public static bool Delete(Item playerItem)
		{
            // Players marked as default are never deleted remotely, and this still returns true
            // for them.
            return Provider.Delete(playerItem);
		}
	}
}
