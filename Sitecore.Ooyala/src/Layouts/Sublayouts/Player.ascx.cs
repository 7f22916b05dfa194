/*
 * Renders an Ooyala player for the item set as the hosting sublayout's data source. On the first
 * request only, Page_Load resolves the item through GetItem and writes either a translated error
 * or the markup from GetPlayerScript into the PlayerForm cell. When analytics is enabled, it also
 * stores the tracker's current page and the page-mode flags in session. GetPlayerScript takes its
 * size from the query string, then the sublayout parameters, then the defaults. Outside normal and
 * preview modes it emits a static image or label; in those modes it emits a player script tag.
 */
using Sitecore.Analytics;
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Data.Managers;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Ooyala.Manager.Constants;
using Sitecore.SecurityModel;
using Sitecore.Text;
using Sitecore.Web;
using Sitecore.Web.UI.WebControls;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Sitecore.Ooyala.Layouts.Sublayouts
{
  public class Player : UserControl
  {
    // Player dimensions
    private const int Width = 600;
    /// <summary>
    /// These defaults apply when neither the query string nor the sublayout parameters give a
    /// width.
    /// </summary>
    private const int Height = 500;

    protected HtmlTableCell PlayerForm;

    private void Page_Load(object sender, EventArgs e)
    {
      if (!Page.IsPostBack)
      {
        var mediaItem = GetItem();

        if (mediaItem == null)
        {
          PlayerForm.InnerText = Translate.Text("Item is not an Ooyala media object.");
        }
        else
        {
          PlayerForm.InnerHtml = GetPlayerScript(mediaItem);
        }

        // Record item play back in xDB
        if (Settings.Analytics.Enabled)
        {
          Session[OoyalaConstants.Names.SessionKeys.TrackerCurrentPage] = global::Sitecore.Analytics.Tracker.CurrentPage;
          Session[OoyalaConstants.Names.SessionKeys.IsNormal] = global::Sitecore.Context.PageMode.IsNormal;
          Session[OoyalaConstants.Names.SessionKeys.IsDebugging] = global::Sitecore.Context.PageMode.IsDebugging;
          Session[OoyalaConstants.Names.SessionKeys.IsRTERenderingInBackend] = false;
        }
      }
    }

    private string GetPlayerScript(Item mediaItem)
    {
      string width;
      string height;
      string streamUri;

      using (new SecurityDisabler())
      {
        // Get player dimensions
        width = Width.ToString();
        height = Height.ToString();

        // A width query parameter switches both the dimensions and the embed code to query-string
        // values, and the sublayout parameters are then ignored. Height comes from the query as
        // well and is null if absent.
        if (Request.QueryString["width"] == null)
        {
          // The cast throws if this control is not hosted directly in a Sublayout.
          var sublayout = (Sublayout)Parent;
          var layoutUriParameters = WebUtil.ParseUrlParameters(sublayout.Parameters);
          // Height is taken only alongside Width. For example, parameters "Width=800&Height=450"
          // give 800x450, while "Width=800" alone leaves height null.
          if (layoutUriParameters.Count > 0 && layoutUriParameters["Width"] != null)
          {
            width = layoutUriParameters["Width"];
            height = layoutUriParameters["Height"];
          }
        }
        else
        {
          width = Request.QueryString["width"];
          height = Request.QueryString["height"];
        }

        if (!global::Sitecore.Context.PageMode.IsNormal && !global::Sitecore.Context.PageMode.IsPreview)
        {
          var previewImage = mediaItem[Templates.MediaElement.PreviewImageUrl];
          if (!String.IsNullOrEmpty(previewImage))
          {
            streamUri = string.Format("<img src='{0}' style='width: {1}px; height: {2}px; overflow: auto;'></img>", HttpUtility.HtmlAttributeEncode(previewImage), HttpUtility.HtmlAttributeEncode(width), HttpUtility.HtmlAttributeEncode(height));
          }
          else
          {
            var placeHolderText = string.Empty;
            // An item with neither the Video nor the Channel template gets an empty label.
            if (mediaItem.TemplateID == Templates.Video.TemplateID)
            {
              placeHolderText = Translate.Text("Video:") + " " + mediaItem[Templates.MediaElement.Name];
            }
            else if (mediaItem.TemplateID == Templates.Channel.TemplateID)
            {
              placeHolderText = Translate.Text("Channel:") + " " + mediaItem[Templates.MediaElement.Name];
            }

            streamUri = string.Format("<div style='width: {0}px; height: {1}px; background: #000000; opacity:0.8; font-size: 14pt;color: #EEE; font-family: Franklin Gothic Medium; padding: 7px;'>{2}</div>", HttpUtility.HtmlAttributeEncode(width), HttpUtility.HtmlAttributeEncode(height), HttpUtility.HtmlEncode(placeHolderText));
          }
        }
        else
        {
          var uri = new UrlString(OoyalaConstants.Paths.OoyalaPlayer);
          uri.Parameters["callback"] = "receiveOoyalaEvent";
          uri.Parameters["width"] = width;
          uri.Parameters["height"] = height;

          string embedCode;
          // This follows the same switch as the dimensions: the item's Embed field, unless width
          // arrived in the query string.
          if (Request.QueryString["width"] == null)
          {
            embedCode = mediaItem[Templates.MediaElement.Embed];
          }
          else
          {
            embedCode = Request.QueryString["embedCode"];
          }

          // If there is no embed code, the parameter is left out rather than sent empty.
          if (!String.IsNullOrEmpty(embedCode))
          {
            uri.Parameters["embedCode"] = embedCode;
          }

          // The whole URL is attribute-encoded because it is placed inside a single-quoted src
          // attribute.
          streamUri = string.Format("<script src='{0}'></script>", HttpUtility.HtmlAttributeEncode(uri.ToString()));
        }
      }
      return streamUri;
    }

    private Item GetItem()
    {
      var sublayout = (Sublayout)Parent;
      if (sublayout == null)
      {
        return null;
      }

      var source = sublayout.DataSource;

      // Without a data source there is nothing to play, so Page_Load shows the error message.
      if (String.IsNullOrEmpty(source))
      {
        return null;
      }

      var mediaItem = global::Sitecore.Context.Database.GetItem(source);
      if (mediaItem == null)
      {
        return null;
      }

      return mediaItem;
    }
  }
}
