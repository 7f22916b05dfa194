/*
 * Shows an Ooyala video preview inside a content-editor frame. On the initial load it reads the
 * Embed field of the item named by ItemID from the content database and points the frame at the
 * player page at a fixed 340x240 size.
 */
using Sitecore.Data;
using Sitecore.Web.UI.HtmlControls;
using System;

namespace Sitecore.Ooyala.FieldTypes
{
  public class OoyalaVideoPreview : Frame
  {
    public string ItemID { get; set; }

    protected override void OnLoad(EventArgs e)
    {
      if (!global::Sitecore.Context.ClientPage.IsEvent)
      {
        string embedCode = string.Empty;

        if (!string.IsNullOrEmpty(ItemID))
        {
          var db = global::Sitecore.Context.ContentDatabase;
          var item = db.GetItem(new ID(ItemID));

          if (item != null)
          {
            // A missing ItemID or item leaves embedCode empty, but the frame still loads the
            // player page.
            embedCode = item[Templates.MediaElement.Embed];
          }
        }

        const int height = 240;
        const int width = 340;

        this.Height = height;
        this.Width = width;

        this.SourceUri = string.Format("/sitecore modules/Web/Ooyala/Sitecore.Ooyala/Layouts/OoyalaVideoPlayer/Default.aspx?height={0}&width={1}&embedCode={2}", height, width, embedCode);
      }

      base.OnLoad(e);
    }
  }
}
