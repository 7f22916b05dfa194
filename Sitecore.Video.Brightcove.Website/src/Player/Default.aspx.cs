/*
 * Renders a video player as HTML from query string values and writes it into the page's literal.
 * Page_Load gets the options from GetVideoPlayerOptionsFromRequest, which reads the database name
 * and passes the embedCode value to SetOptionsFromEmbedCodeValue. That value is itself
 * query-string formatted, e.g. Width=480&Height=270&VideoId=5. Once the options are filled, the
 * render type is forced to Embedded and VideoPlayerManager produces the markup. Both option
 * methods are virtual, so a subclass can change how the request is read.
 */
namespace Sitecore.Video.Brightcove.Website.Player
{
  using System;
  using System.Linq;
  using System.Web;
  using System.Web.UI;
  using Sitecore.Diagnostics;
  using Communication;
  using Sitecore.Video.Brightcove.Player;

  public class Default : Page
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.WebControls.Literal Literal1;

    protected void Page_Load(object sender, EventArgs e)
    {
      var options = this.GetVideoPlayerOptionsFromRequest(this.Request);

      // force the video player options to show an embedded object tag.
      options.VideoPlayerRenderType = VideoPlayerRenderType.Embedded;

      var renderedPlayer = VideoPlayerManager.GetRenderedPlayer(options);
      this.Literal1.Text = renderedPlayer;
    }

    protected virtual VideoPlayerOptions GetVideoPlayerOptionsFromRequest(HttpRequest request)
    {
      Assert.ArgumentNotNull(request, "request");

      var options = new VideoPlayerOptions();
      var values = request.QueryString;
      options.DatabaseName = values["database"];
      string embedCode = values["embedCode"];
      // A missing or empty embedCode fails here, before any parsing is attempted.
      Assert.ArgumentNotNullOrEmpty(embedCode, "values[\"embedCode\"]");
      this.SetOptionsFromEmbedCodeValue(embedCode, options);

      return options;
    }

    protected virtual void SetOptionsFromEmbedCodeValue(string embedCodeValue, VideoPlayerOptions options)
    {
      var embedCodeCollection = HttpUtility.ParseQueryString(embedCodeValue);

      // merge in player options from embed code.
      options.ObjectTagId = HttpUtility.HtmlEncode(embedCodeCollection["ObjectTagId"]);
      options.BackgroundColor = HttpUtility.HtmlEncode(embedCodeCollection["BackgroundColor"]);
      // Width and Height are required: int.Parse throws when either is absent or not an integer.
      options.Width = int.Parse(embedCodeCollection["Width"]);
      options.Height = int.Parse(embedCodeCollection["Height"]);
      options.PlayerId = HttpUtility.HtmlEncode(embedCodeCollection["PlayerID"]);

      Boolean autoStart;
      // The remaining single values are read with TryParse, so an absent or unparsable value
      // leaves that option unchanged.
      if (Boolean.TryParse(embedCodeCollection["AutoStart"], out autoStart))
      {
        options.AutoStart = autoStart;
      }

      WModeOptions wMode;
      if (Enum.TryParse(embedCodeCollection["WMode"], out wMode))
      {
        options.WMode = wMode;
      }

      long videoId;
      if (long.TryParse(embedCodeCollection["VideoId"], out videoId))
      {
        options.VideoId = videoId;
      }

      // parse out and assign any playlist id(s), including the player type
      // this player is trying to load.
      string playlistIds = embedCodeCollection["PlaylistIdsAsString"];
      long playlistId;
      if (!string.IsNullOrEmpty(playlistIds))
      {
        // The list is comma-separated, e.g. "12,34" gives [12, 34]; any part that is not a whole
        // number makes long.Parse throw.
        options.PlaylistIds = playlistIds.Split(',').Select<string, long>(long.Parse).ToList<long>();
      }

      // PlaylistId is read separately from the list above, and either can be set without the
      // other.
      if (long.TryParse(embedCodeCollection["PlaylistId"], out playlistId))
      {
        options.PlaylistId = playlistId;
      }

      PlayerPlaylistTypeOptions playlistType;
      if (Enum.TryParse(embedCodeCollection["PlaylistType"], out playlistType))
      {
        options.PlaylistType = playlistType;
      }
    }
  }
}
