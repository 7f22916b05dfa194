/*
 * Keeps Sitecore player items and Ooyala players in step through a PlayersManager built from the
 * API key and secret of the item's account. Create makes the remote player, copies its settings
 * back into the item through MediaPlayerManager, and files the item under the account's player
 * list. Edit pushes the item's fields to the remote player, and Delete removes it. Errors are
 * logged, not thrown: Create then returns an empty string, Edit and Delete return false, and the
 * other two methods just return.
 */
using System;
using System.Configuration.Provider;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.Provider.Logic;
using Sitecore.Ooyala.Provider.Logic.Publish;
using Sitecore.Ooyala.Provider.Managers;

namespace Sitecore.Ooyala.MediaPlayers
{
	/// <summary>
	/// MediaPlayer Provider.
	/// </summary>
	public class MediaPlayerProvider : ProviderBase
	{
		/// <summary>
		/// Edits the player item.
		/// </summary>
		/// <param name="playerItem">The player item.</param>
		/// <param name="player">The media player.</param>
		public virtual void EditPlayerItem(Item playerItem, Player player)
		{
			try
			{
				// Booleans are stored as "1" or "0", the checkbox format. A null branding,
				// watermark or scrubber leaves its fields as they were. The item is also renamed
				// to a valid form of the remote player name.
				OoyalaBranding branding = player.Branding;
				WatermarkBranding watermark = player.Watermark;
				ScrubberBranding scrubber = player.Scrubber;

				playerItem.Editing.BeginEdit();
				playerItem.Name = ItemUtil.ProposeValidItemName(player.Name);
				playerItem[Templates.Player.ID] = player.ID;
				playerItem[Templates.Player.Name] = player.Name;
				playerItem[Templates.Player.Language] = player.DefaultClosedCaptionLanguage;
				playerItem[Templates.Player.ProviderHomepageUrl] = player.ProviderHomepageUrl;
				playerItem[Templates.Player.BufferOnPause] = player.BufferOnPause ? "1" : "0";
				playerItem[Templates.Player.IsDefault] = player.IsDefault ? "1" : "0";

				if (branding != null)
				{
					playerItem[Templates.Player.AccentColor] = branding.AccentColor;
					playerItem[Templates.Player.ShowShareButton] = branding.ShowShareButton ? "1" : "0";
					playerItem[Templates.Player.DiggSharing] = branding.DiggSharing ? "1" : "0";
					playerItem[Templates.Player.EmailSharing] = branding.EmailSharing ? "1" : "0";
					playerItem[Templates.Player.FacebookSharing] = branding.FacebookSharing ? "1" : "0";
					playerItem[Templates.Player.TwitterSharing] = branding.TwitterSharing ? "1" : "0";
					playerItem[Templates.Player.UrlSharing] = branding.UrlSharing ? "1" : "0";
					playerItem[Templates.Player.EnableErrorScreen] = branding.EnableErrorScreen ? "1" : "0";
					playerItem[Templates.Player.ShowAdCountdown] = branding.ShowAdCountdown ? "1" : "0";
					playerItem[Templates.Player.ShowBitrateButton] = branding.ShowBitrateButton ? "1" : "0";
					playerItem[Templates.Player.ShowChannelButton] = branding.ShowChannelButton ? "1" : "0";
					playerItem[Templates.Player.ShowEmbedButton] = branding.ShowEmbedButton ? "1" : "0";
					playerItem[Templates.Player.ShowEndScreenReplayButton] = branding.ShowEndScreenReplayButton ? "1" : "0";
					playerItem[Templates.Player.ShowInfoButton] = branding.ShowInfoButton ? "1" : "0";
					playerItem[Templates.Player.ShowInfoScreenDescription] = branding.ShowInfoScreenDescription ? "1" : "0";
					playerItem[Templates.Player.ShowInfoScreenHomepageLink] = branding.ShowInfoScreenHomepageLink ? "1" : "0";
					playerItem[Templates.Player.ShowInfoScreenTitle] = branding.ShowInfoScreenTitle ? "1" : "0";
					playerItem[Templates.Player.ShowVolumeButton] = branding.ShowVolumeButton ? "1" : "0";
				}

				if (watermark != null)
				{
					playerItem[Templates.Player.Alpha] = watermark.Alpha.ToString();
					playerItem[Templates.Player.ClickUrl] = watermark.ClickUrl;
					playerItem[Templates.Player.ImageUrl] = watermark.ImageUrl;
				}

				if (scrubber != null)
				{
					playerItem[Templates.Player.AlwaysShow] = scrubber.AlwaysShow ? "1" : "0";
					playerItem[Templates.Player.ScrubberImageUrl] = scrubber.ImageUrl;
				}
				playerItem.Editing.EndEdit();
			}
			catch (Exception ex)
			{
				// The exception is logged and swallowed, so callers get no sign that the item was
				// not updated.
				Log.Info("EditMediaItem failed: " + ex.Message, new object());
			}
		}

		/// <summary>
		/// Moves the player to alphabet folder.
		/// </summary>
		/// <param name="accountItem">The account item.</param>
		/// <param name="playerItem">The item.</param>
		public virtual void MovePlayerToAlphabetFolder(Item accountItem, Item playerItem)
		{
			if (playerItem == null)
				return;

			try
			{
				// The account's existing player list root is reused. Only when none is found is a
				// "Media Players" folder created under the account from the PlayerList template in
				// the content database.
				Item playersRootItem = AccountHelper.GetAccountRootItem(accountItem, Templates.PlayerList.TemplateID);
				if (playersRootItem == null)
				{
					TemplateItem templateItem = Context.ContentDatabase.GetTemplate(Templates.PlayerList.TemplateID);
					playersRootItem = accountItem.Add("Media Players", templateItem);
				}

				// If no folder could be obtained, the player item stays where it is.
				if (playersRootItem == null)
					return;

				playerItem.MoveTo(playersRootItem);
			}
			catch (Exception ex)
			{
				Log.Info("MoveMediaElementToMediaRoot failed : " + ex, new object());
			}
		}

		/// <summary>
		/// Creates the Publish plugin in Ooyala.
		/// </summary>
		/// <param name="playerItem">The PlayerItem item.</param>
		/// <returns>id</returns>
		public virtual string Create(Item playerItem)
		{
			try
			{
				// A null item, or a null player from CreatePlayer, yields an empty string instead
				// of an ID.
				if (playerItem != null)
				{
					Item accountItem = AccountHelper.GetAccountItem(playerItem);
					var playerMgr = new PlayersManager
					{
						Account = new Account(accountItem[Templates.Account.ApiKey], accountItem[Templates.Account.ApiSecret])
					};
					Player player = playerMgr.CreatePlayer(playerItem.Name);
					if (player != null)
					{
						// Going through MediaPlayerManager runs the configured provider's
						// EditPlayerItem, which may be a subclass of this one.
						MediaPlayerManager.EditPlayerItem(playerItem, player);
						// The ID is returned whether or not the player is already in a PlayerList
						// folder; a player outside one is first moved and the tree refreshed.
						if (playerItem.Parent.TemplateID != Templates.PlayerList.TemplateID)
						{
							MediaPlayerManager.MovePlayerToAlphabetFolder(accountItem, playerItem);
							// Asks the client to reload the children of the player item's parent
							// in the content tree.
							string serverEvent = string.Format("item:refreshchildren(id={0})", playerItem.Parent.ID);
							Context.ClientPage.SendMessage(this, serverEvent);
						}

						return player.ID;
					}
				}
				return string.Empty;
			}
			catch (Exception ex)
			{
				Log.Info("CreateMediaPlayer failed. An exception is: " + ex.Message, this);
				return string.Empty;
			}
		}

		/// <summary>
		/// Edits the MediaPlayer in Ooyala.
		/// </summary>
		/// <param name="playerItem">The PlayerItem item.</param>
		public virtual bool Edit(Item playerItem)
		{
			try
			{
				string id = playerItem[Templates.Player.ID];
				PlayersManager publishMgr = GetPlayersManager(playerItem);

				// An item without a remote ID makes no remote call but still returns true.
				if (!string.IsNullOrEmpty(id))
				{
					var player = new Player(playerItem);
					publishMgr.Modify(id, player);
				}

				return true;
			}
			catch (Exception ex)
			{
				Log.Info("Edit media Player failed. An exception is: " + ex.Message, this);
				return false;
			}
		}

		/// <summary>
		/// Deletes the MediaPlayer in Ooyala.
		/// </summary>
		/// <param name="playerItem">The PlayerItem item.</param>
		public virtual bool Delete(Item playerItem)
		{
			try
			{
				PlayersManager publishMgr = GetPlayersManager(playerItem);
                
				// A player whose IsDefault field is "1" is not deleted remotely, yet the method
				// still returns true.
				if (playerItem[Templates.Player.IsDefault] != "1")
					publishMgr.Delete(playerItem[Templates.Player.ID]);

				return true;
			}
			catch (Exception ex)
			{
				Log.Info("Delete media Player failed. An exception is: " + ex.Message, this);
				return false;
			}
		}

		/// <summary>
		/// Gets the player manager.
		/// </summary>
		/// <param name="playerItem">The player item.</param>
		/// <returns></returns>
		protected virtual PlayersManager GetPlayersManager(Item playerItem)
		{
			// A new PlayersManager is built on every call, using the key and secret of the account
			// item that AccountHelper finds for the player.
			Item accountItem = AccountHelper.GetAccountItem(playerItem);
			return new PlayersManager
			{
				Account = new Account(accountItem[Templates.Account.ApiKey], accountItem[Templates.Account.ApiSecret]),
			};
		}
	}
}
