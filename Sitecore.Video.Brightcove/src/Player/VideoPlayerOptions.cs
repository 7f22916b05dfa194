using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using Sitecore.Diagnostics;
using Sitecore.Text;
using Sitecore.Video.Brightcove.Communication;

namespace Sitecore.Video.Brightcove.Player
{
	/// <summary>
	/// Class VideoPlayerOptions.
	/// </summary>
	public class VideoPlayerOptions
	{
	    /// <summary>
		/// Gets or sets the render type of the video player.
		/// </summary>
		/// <value>The video player render type.</value>
		public VideoPlayerRenderType VideoPlayerRenderType { get; set; }

		/// <summary>
		/// Gets or sets the link text.  This is the text that is shown when the 
		/// VideoPlayerRenderType is set to hyperlink
		/// </summary>
		/// <value>The link text.</value>
		public string LinkText { get; set; }

		/// <summary>
		/// Gets or sets the link tag attributes.  This collection is used to hold html 
		/// attributes that you would like to add to the anchor tag when the VideoPlayerRenderType is
		/// set to Hyperlink. For example, if you would like to make the anchor open a new window,
		/// you could add 'newWindow', 'true', then it would render 'newWindow="true"' as an html
		/// attribute on the video player tag.
		/// </summary>
		/// <value>The link tag attributes.</value>
		public Dictionary<string, string> LinkTagAttributes { get; set; }

	    /// <summary>
	    /// Gets or sets the additional query string parameters.  This list only applies to the
	    /// rendering of the url when VideoPlayerRenderType is UrlOnly or Hyperlink.
	    /// </summary>
	    /// <value>The additional query string parameters.</value>
	    public Dictionary<string, string> AdditionalQueryStringParameters { get; set; }

		/// <summary>
		/// Gets or sets the player id.  This is the id of the player that you would like to render.
		/// This would match the ID field in Brightcove. If this is not specified, it will render the 
		/// default player for the parent account item set in Sitecore.
		/// </summary>
		/// <value>The player id.</value>
		public string PlayerId { get; set; }

		/// <summary>
		/// Gets or sets the video id.  This is the Id of the video that you want to play.  This would
		/// match the ID column in Brightcove.  This field is used if the PlaylistType is set to Single.
		/// </summary>
		/// <value>The video id.</value>
		public long VideoId { get; set; }

		/// <summary>
		/// Gets or sets the list type to be played.  If this is set to Single, it will play the 
		/// a single video.  The videoId property should be set to the ID of the video that you
		/// want to play.  
		/// </summary>
		/// <value>The type of the playlist.</value>
		public PlayerPlaylistTypeOptions PlaylistType { get; set; }

		/// <summary>
		/// Gets the height of the player in pixels.  
		/// </summary>
		/// <value>The height.</value>
		public int Height { get; set; }

		/// <summary>
		/// Gets the width of the player in pixels.
		/// </summary>
		/// <value>The width.</value>
		public int Width { get; set; }

		/// <summary>
		/// Gets or sets the video item that will be played.  This property is used when the RenderType is
		/// set to ScriptBlocks.
		/// </summary>
		/// <value>The video item.</value>
		public Entities.Items.VideoItem VideoItem { get; set; }

		/// <summary>
		/// Gets or sets the playlist id that will be played.  This property is used when the RenderType is
		/// not set to ScriptBlocks.
		/// </summary>
		/// <value>The playlist id.</value>
		public long PlaylistId { get; set; }

		/// <summary>
		/// Gets or sets the playlist ids that will be played.  This property is used when the RenderType is
		/// ScriptBlocks.  In this mode, the list of videos is used by the player.
		/// </summary>
		/// <value>The playlist ids.</value>
		public List<long> PlaylistIds { get; set; }

		/// <summary>
		/// Gets or sets the name of the database.
		/// </summary>
		/// <value>The name of the database.</value>
		public string DatabaseName { get; set; }

		/// <summary>
		/// Gets the playlist videos as a string.
		/// </summary>
		/// <value>The playlist ids as string.</value>
		public virtual string PlaylistIdsAsString
		{
			get
			{
				// Returns null rather than an empty string when PlaylistIds is null, so
				// AddParameter then leaves the key out of the embed code. An empty list gives an
				// empty string, which is still added. Ids are joined with commas, for example
				// 12,34.
				return this.PlaylistIds != null ? string.Join(",", this.PlaylistIds.Select(p => p.ToString()).ToArray()) : null;
			}
		}

		/// <summary>
		/// The background color of the player.  This is expressed using an HTML color in hex format.
		/// </summary>
		/// <value>The color of the background.</value>
		public string BackgroundColor { get; set; }

		/// <summary>
		/// Gets or sets the auto start.  If true, this will make the videos auto play.  Note, in
		/// order to play, the video player needs to resize the player to be max size when playing.  
		/// However, the embedded versions do not allow that type of resizing.  Therefore, you will need
		/// to manually resize a player and then turn off the embedder display size (see 'LOADING A VIDEO WITH JAVASCRIPT'
		/// in Brightcove documentation).
		/// </summary>
		/// <value>The automatic start.</value>
		public bool AutoStart { get; set; }

		/// <summary>
		/// Gets or sets the w mode.  This is used to optimize the visibility of flash on your
		/// webpages.
		/// </summary>
		/// <value>The w mode.</value>
		public WModeOptions WMode { get; set; }

		/// <summary>
		/// Gets or sets the object tag id.  
		/// See 'ADD a BRIGHTCOVE PLAYER TO A WEB PAGE WITH HTML' section for Brightcove for usage.
		/// </summary>
		/// <value>The object tag id.</value>
		public string ObjectTagId { get; set; }

		/// <summary>
		/// Converts the options provided to a querystring.
		/// </summary>
		/// <returns>System.String.</returns>
		public virtual string ToUrl(string url)
		{
			// The url must not be null; the embed code and the other query string values are added
			// onto it by UrlBuilder.
			Assert.ArgumentNotNull(url, "url");

			// A NameValueCollection keeps keys in the order they are added, so the embed code
			// lists parameters in the order of the calls below.
			var nameValueCollection = new NameValueCollection();

			// Null string properties are skipped by AddParameter. Value-type properties such as
			// Width, Height, VideoId and PlaylistId are boxed and never null, so they are always
			// written, even when they are zero.
			this.AddParameter("ObjectTagId", this.ObjectTagId, nameValueCollection);
			this.AddParameter("BackgroundColor", this.BackgroundColor, nameValueCollection);
			this.AddParameter("Width", this.Width, nameValueCollection);
			this.AddParameter("Height", this.Height, nameValueCollection);
			this.AddParameter("PlayerId", this.PlayerId, nameValueCollection);
			// AutoStart is written as lower-case true or false, because AddParameter lowers the
			// text of bool values.
			this.AddParameter("AutoStart", this.AutoStart, nameValueCollection);
			// Enum values are written by name through ToString, not by number.
			this.AddParameter("WMode", this.WMode, nameValueCollection);
			this.AddParameter("VideoId", this.VideoId, nameValueCollection);
			this.AddParameter("PlaylistIdsAsString", this.PlaylistIdsAsString, nameValueCollection);
			this.AddParameter("PlaylistId", this.PlaylistId, nameValueCollection);
			this.AddParameter("PlaylistType", this.PlaylistType, nameValueCollection);

			// Values are joined without encoding at this point. The whole string is encoded once,
			// when it is stored as the embedCode parameter.
			var nameValuePairs =
				nameValueCollection.AllKeys.Select(
					key => string.Format("{0}={1}", key, nameValueCollection.Get(key))).ToArray();

			var embedCode = string.Join("&", nameValuePairs);


			// The database parameter is added only when a database name is set.
			var urlBuilder = new UrlBuilder(url);

			if (!string.IsNullOrEmpty(this.DatabaseName))
			{
				urlBuilder["database"] = this.DatabaseName;
			}

			// The embed string is URL-encoded so its ampersands and equals signs stay inside the
			// single embedCode value.
			urlBuilder["embedCode"] = HttpUtility.UrlEncode(embedCode);


			// Additional parameters are applied last, so a key named database or embedCode here
			// replaces the value set above.
			if (this.AdditionalQueryStringParameters != null)
			{
				foreach (var p in this.AdditionalQueryStringParameters)
				{
					urlBuilder[p.Key] = p.Value;
				}
			}


			return urlBuilder.ToString();
		}

		/// <summary>
		/// Adds the parameter and value to the collection.
		/// </summary>
		/// <param name="name">The name of the parameter to be added.</param>
		/// <param name="value">The value of the parameter to be added.</param>
		/// <param name="values">The collection that the parameter will be added to.</param>
		private void AddParameter(string name, object value,  NameValueCollection values)
		{
			// A null value is skipped without error, so optional options are simply left out of
			// the embed code.
			if (string.IsNullOrEmpty(name) || value == null || values == null)
			{
				return;
			}

			var sValue = value.ToString();

			// bool.ToString gives True or False; lowering it yields true or false in the query
			// string.
			if (value is bool)
			{
				sValue = sValue.ToLower();
			}


			values.Add(name, sValue);
		}
	}
}
