#region Using

using System;
using System.Diagnostics.CodeAnalysis;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Items.ImportPlaylist
{
	/// <summary>
	/// Processor to possibly rename a Sitecore playlist item item.
	/// </summary>
	public class RenamePlaylistItemIfNeeded
	{
		#region Processor

		/// <summary>
		/// Processes the specified args.
		/// </summary>
		/// <param name="args">The args.</param>
		/// <exception cref="System.ArgumentNullException">args</exception>
		public virtual void Process(ImportPlaylistArgs args)
		{
			// Keeps the item name equal to the remote id and the display name equal to the remote
			// playlist name.
			Assert.ArgumentNotNull(args, "args");
			Assert.ArgumentNotNull(args.PlaylistData, "args.PlaylistData");

			var playlistItem = args.PlaylistItem;
			// Runs before any item exists when it is ordered ahead of creation, so a missing item
			// is logged and skipped rather than treated as an error.
			if (playlistItem == null)
			{
				Diagnostics.Log.Info(string.Format("(Pipeline) - RenamePlaylistItemIfNeeded - The args.PlaylistItem property has not yet been set, which suggests the Sitecore item has not yet been created for Brightcove playlist {0}.", 
					args.PlaylistData.PlaylistId));
				//can't rename an item that doesn't exist yet; log message so I'll know this happened
				return;
			}

			var innerItem = playlistItem.InnerItem;

			var brightcovePlaylistIdAsItemName = args.PlaylistData.PlaylistId.ToString();
			// The comparison is ordinal and case-sensitive, so an item name that differs only in
			// case is still renamed.
			if (!String.Equals(innerItem.Name, brightcovePlaylistIdAsItemName))
			{
				ChangeItemName(innerItem, brightcovePlaylistIdAsItemName);
			}

			var brightcovePlaylistName = args.PlaylistData.PlaylistName;
			// Each change is a separate edit, so nothing is written when both values already
			// match.
			if (!String.Equals(innerItem.Appearance.DisplayName, brightcovePlaylistName))
			{
				ChangeDisplayName(innerItem, brightcovePlaylistName);
			}
		}

		/// <summary>
		/// Changes the name of the item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="newName">The new name.</param>
		protected virtual void ChangeItemName(Item item, string newName)
		{
			// The old name is captured before the edit so the log can show both names.
			var originalItemName = item.Name;

			using (new Sitecore.SecurityModel.SecurityDisabler())
			{
				item.Editing.BeginEdit();
				item.Name = newName;
				item.Editing.EndEdit();
				item.Editing.AcceptChanges();
			}

			Diagnostics.Log.Info(string.Format("(Pipeline) - RenamePlaylistItemIfNeeded - The item {0} has been renamed from {1} to {2} .", item.ID, originalItemName, newName));
		}

		/// <summary>
		/// Changes the display name.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="newName">The new name.</param>
		protected virtual void ChangeDisplayName(Item item, string newName)
		{
			// The old display name is captured for the log before it is overwritten.
			var originalDisplayName = item.Appearance.DisplayName;
			using (new Sitecore.SecurityModel.SecurityDisabler())
			{
				item.Editing.BeginEdit();
				item.Appearance.DisplayName = newName;
				item.Editing.EndEdit();
				item.Editing.AcceptChanges();
			}
			Diagnostics.Log.Info(string.Format("(Pipeline) - RenamePlaylistItemIfNeeded - The display name for item {0} has been changed from {1} to {2} .",
				item.ID, originalDisplayName, newName));
		}

		#endregion 
	}
}
