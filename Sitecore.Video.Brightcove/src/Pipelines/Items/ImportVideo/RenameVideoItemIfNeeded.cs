#region Using

using System;
using System.Diagnostics.CodeAnalysis;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Items.ImportVideo
{
	/// <summary>
	/// Processor to possibly rename a Sitecore video item.
	/// </summary>
	public class RenameVideoItemIfNeeded
	{
		#region Processor

		/// <summary>
		/// Processes the specified args.
		/// </summary>
		/// <param name="args">The args.</param>
		/// <exception cref="System.ArgumentNullException">args</exception>
		public virtual void Process(ImportVideoArgs args)
		{
			// Keeps the video item's name equal to the remote id and its display name equal to the
			// remote video name.
			Assert.ArgumentNotNull(args, "args");
			Assert.ArgumentNotNull(args.VideoData, "args.VideoData");

			var videoItem = args.VideoItem;
			// A missing item means none has been created yet; it is logged and the step is
			// skipped.
			if (videoItem == null)
			{
				Diagnostics.Log.Info(string.Format("(Pipeline) - RenameVideoItemIfNeeded - The args.VideoItem property has not yet been set, which suggests the Sitecore item has not yet been created for Brightcove video {0}.", 
					args.VideoData.VideoId));
				//can't rename an item that doesn't exist yet; log message so I'll know this happened
				return;
			}

			var innerItem = videoItem.InnerItem;

			var brightcoveVideoIdAsItemName = args.VideoData.VideoId.ToString();
			// Ordinal, case-sensitive comparison; it writes only on a real difference.
			if (!String.Equals(innerItem.Name, brightcoveVideoIdAsItemName))
			{
				ChangeItemName(innerItem, brightcoveVideoIdAsItemName);
			}

			var brightcoveVideoName = args.VideoData.VideoName;
			if (!String.Equals(innerItem.Appearance.DisplayName, brightcoveVideoName))
			{
				ChangeDisplayName(innerItem, brightcoveVideoName);
			}
		}

		/// <summary>
		/// Changes the name of the item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="newName">The new name.</param>
		protected virtual void ChangeItemName(Item item, string newName)
		{
			// The old name is kept for the log message.
			var originalItemName = item.Name;

			using (new Sitecore.SecurityModel.SecurityDisabler())
			{
				item.Editing.BeginEdit();
				item.Name = newName;
				item.Editing.EndEdit();
				item.Editing.AcceptChanges();
			}

			Diagnostics.Log.Info(string.Format("(Pipeline) - RenameVideoItemIfNeeded - The item {0} has been renamed from {1} to {2} .", item.ID, originalItemName, newName));
		}

		/// <summary>
		/// Changes the display name.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="newName">The new name.</param>
		protected virtual void ChangeDisplayName(Item item, string newName)
		{
			// The old display name is kept for the log message.
			var originalDisplayName = item.Appearance.DisplayName;
			using (new Sitecore.SecurityModel.SecurityDisabler())
			{
				item.Editing.BeginEdit();
				item.Appearance.DisplayName = newName;
				item.Editing.EndEdit();
				item.Editing.AcceptChanges();
			}
			Diagnostics.Log.Info(string.Format("(Pipeline) - RenameVideoItemIfNeeded - The display name for item {0} has been changed from {1} to {2} .",
				item.ID, originalDisplayName, newName));
		}

		#endregion 
	}
}
