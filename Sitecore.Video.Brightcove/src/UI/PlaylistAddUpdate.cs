/*
 * Reads the playlist form's text boxes and type list as typed values and clears them afterwards.
 * The filter-tag text is turned into a list of tags.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Video.Brightcove.Communication;

namespace Sitecore.Video.Brightcove.UI
{
    /// <summary>
    /// The form of a new playlist (PlaylistAddUpdate.ascx): its name, reference id, short description,
    /// filter tags (comma-separated) and type.
    /// </summary>
    public class PlaylistAddUpdate : UserControl
    {
        protected TextBox txtPlaylistName;
        protected TextBox txtReferenceID;
        protected TextBox txtShortDescription;
        protected TextBox txtFilterTags;
        protected DropDownList ddlPlaylistType;

        public string PlaylistName
        {
            get { return this.txtPlaylistName.Text; }
        }

        public string ReferenceID
        {
            get { return this.txtReferenceID.Text; }
        }

        public string ShortDescription
        {
            get { return this.txtShortDescription.Text; }
        }

        public List<string> FilterTags
        {
            // Splits on commas, trims each piece and drops empty pieces: " news, ,sport " gives
            // [news, sport], and empty text gives an empty list, never null.
            get { return this.txtFilterTags.Text.Split(',').Select(tag => tag.Trim()).Where(tag => tag.Length > 0).ToList(); }
        }

        public PlaylistTypeOptions? PlaylistType
        {
            // Parses the selected value by member name. A value that names no PlaylistTypeOptions
            // member throws, so the result always has a value.
            get { return (PlaylistTypeOptions)System.Enum.Parse(typeof(PlaylistTypeOptions), this.ddlPlaylistType.SelectedValue); }
        }

        public void ClearForm()
        {
            // Empties all four text boxes, including the filter tags.
            foreach (var textBox in new[] { this.txtPlaylistName, this.txtReferenceID, this.txtShortDescription, this.txtFilterTags })
            {
                textBox.Text = string.Empty;
            }
            // The type list goes back to its first entry.
            this.ddlPlaylistType.SelectedIndex = 0;
        }
    }
}
