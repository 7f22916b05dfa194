#region Using

using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Items.ImportPlaylist
{
	/// <summary>
	/// Processor to update playlist item fields in Sitecore.
	/// </summary>
	public class SetPlaylistItemFields
	{
		#region Processor

		/// <summary>
		/// Processes the specified args.
		/// </summary>
		/// <param name="args">The args.</param>
		/// <exception cref="System.ArgumentNullException">args</exception>
		public virtual void Process(ImportPlaylistArgs args)
		{
			// Needs an item, so it must run after the item has been created or found.
			Assert.ArgumentNotNull(args, "args");
			Assert.ArgumentNotNull(args.PlaylistItem, "args.PlaylistItem");
			Assert.ArgumentNotNull(args.PlaylistData, "args.PlaylistData");

			var playlistItem = args.PlaylistItem;
			var innerItem = playlistItem.InnerItem;

			using (new Sitecore.SecurityModel.SecurityDisabler())
			{
				innerItem.Editing.BeginEdit();

				SetPlaylistDataValuesOnItem(playlistItem, args.PlaylistData);

				innerItem.Editing.EndEdit();
				innerItem.Editing.AcceptChanges();
			}

			Diagnostics.Log.Info(string.Format("(Pipeline) - SetPlaylistItemFields - Field values were set on item for playlist {0}.", args.PlaylistId));
		}

		/// <summary>
		/// Sets the playlist data values on item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="data">The data.</param>
		protected virtual void SetPlaylistDataValuesOnItem(PlaylistItem item, PlaylistData data)
		{
			// All fields are written in one edit opened by the caller; calling this outside an
			// edit would fail to save.
			item.ReferenceId = data.ReferenceId;
			item.BrightcoveName = data.PlaylistName;
			item.ShortDescription = data.ShortDescription;
			// A null playlist type keeps the value already on the item.
			if (data.PlaylistType != null)
			{
				item.PlaylistType = data.PlaylistType.GetValueOrDefault();
			}
			item.FilterTags = data.FilterTags;

			// A missing account id is stored as 0.
			item.AccountId = data.AccountId.GetValueOrDefault();
			item.VideoIds = data.VideoIds;
		}

		#endregion 
	}
}
