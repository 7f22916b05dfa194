/*
 * Shows the thumbnail of the playlist item named by the "database" and "id" query strings. The
 * thumbnail panel is made visible only when the ThumbnailUrl is not empty. Any exception, for
 * example from a missing database or item, is HTML-encoded and written to ltlError.
 */
using System;
using Sitecore.Configuration;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Website.EditorTabs
{
    public class BrightcovePlaylistImagesTab : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Panel pnlThumb;
        protected System.Web.UI.WebControls.Image imgThumb;
        protected System.Web.UI.WebControls.Literal ltlError;

        #region Methods

#pragma warning disable IDE1006 // Naming Styles
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                var db = Factory.GetDatabase(this.Request.QueryString["database"]);
                var playlistItem = new PlaylistItem(db.Items[this.Request.QueryString["id"]]);
                // Equals is called on ThumbnailUrl itself, so a null URL throws and the exception
                // text is shown instead of the thumbnail.
                if (!playlistItem.ThumbnailUrl.Equals(""))
                {
                    this.pnlThumb.Visible = true;
                    this.imgThumb.ImageUrl = playlistItem.ThumbnailUrl;
                }
            }
            catch (Exception ex)
            {
                this.ltlError.Text = this.Server.HtmlEncode(ex.ToString());
            }
            return;
        }
#pragma warning restore IDE1006 // Naming Styles

        #endregion Methods
    }
}
