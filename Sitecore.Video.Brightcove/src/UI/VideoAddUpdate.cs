/*
 * Reads the video form's file, text fields and economics list as typed values, and clears the
 * form. The comma-separated tag text is turned into a list of tags.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Video.Brightcove.Communication;

namespace Sitecore.Video.Brightcove.UI
{
    /// <summary>
    /// The form of a new video (VideoAddUpdate.ascx): its file, name, reference id, descriptions, tags
    /// (comma-separated) and economics.
    /// </summary>
    public class VideoAddUpdate : UserControl
    {
        protected FileUpload fuVideo;
        protected TextBox txtVideoName;
        protected TextBox txtReferenceID;
        protected TextBox txtShortDescription;
        protected TextBox txtLongDescription;
        protected TextBox txtTags;
        protected DropDownList ddlEconomics;

        public string FileName
        {
            get { return this.fuVideo.FileName; }
        }

        public byte[] FileBytes
        {
            get { return this.fuVideo.FileBytes; }
        }

        public string VideoName
        {
            get { return this.txtVideoName.Text; }
        }

        public string ReferenceID
        {
            get { return this.txtReferenceID.Text; }
        }

        public string ShortDescription
        {
            get { return this.txtShortDescription.Text; }
        }

        public string LongDescription
        {
            get { return this.txtLongDescription.Text; }
        }

        public List<string> Tags
        {
            // Splits on commas, trims each piece and drops empty pieces: "cats, dogs,," gives
            // [cats, dogs], and an empty box gives an empty list, never null.
            get { return this.txtTags.Text.Split(',').Select(tag => tag.Trim()).Where(tag => tag.Length > 0).ToList(); }
        }

        public EconomicsOptions? Economics
        {
            // Parses the selected value by member name. A value that names no EconomicsOptions
            // member throws, so the result always has a value.
            get { return (EconomicsOptions)System.Enum.Parse(typeof(EconomicsOptions), this.ddlEconomics.SelectedValue); }
        }

        public void ClearForm()
        {
            // Resets the five text boxes and leaves the file upload as it is.
            foreach (var textBox in new[] { this.txtVideoName, this.txtReferenceID, this.txtShortDescription, this.txtLongDescription, this.txtTags })
            {
                textBox.Text = string.Empty;
            }
            // The economics list goes back to its first entry.
            this.ddlEconomics.SelectedIndex = 0;
        }
    }
}
