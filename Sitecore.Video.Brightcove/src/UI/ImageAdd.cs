/*
 * Exposes the image form's controls as typed values, such as the chosen type, the reference id,
 * the resize flag and the uploaded file, and resets the form for the next entry.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Video.Brightcove.Communication;

namespace Sitecore.Video.Brightcove.UI
{
    /// <summary>
    /// The form of an image for a video (ImageAdd.ascx): its file, type, reference id and whether the
    /// service resizes it.
    /// </summary>
    public class ImageAdd : UserControl
    {
        protected FileUpload fuImage;
        protected DropDownList ddlType;
        protected TextBox txtReferenceID;
        protected CheckBox cbResize;

        public ImageTypeOptions? Type
        {
            // Parses the selected value by member name. A value that names no ImageTypeOptions
            // member throws, so the result always has a value.
            get { return (ImageTypeOptions)System.Enum.Parse(typeof(ImageTypeOptions), this.ddlType.SelectedValue); }
        }

        public string ReferenceID
        {
            get { return this.txtReferenceID.Text; }
        }

        public bool Resize
        {
            get { return this.cbResize.Checked; }
        }

        public string FileName
        {
            get { return this.fuImage.FileName; }
        }

        public byte[] FileBytes
        {
            get { return this.fuImage.FileBytes; }
        }

        public void ClearForm()
        {
            this.ddlType.SelectedIndex = 0;
            this.txtReferenceID.Text = string.Empty;
            // Resize is reset to checked rather than cleared. The file upload is not reset here.
            this.cbResize.Checked = true;
        }
    }
}
