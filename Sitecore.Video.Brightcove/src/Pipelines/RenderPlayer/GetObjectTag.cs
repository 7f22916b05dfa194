/*
 * Builds a Brightcove player as an HTML object element and appends its markup to the pipeline's
 * string buffer. Process calls GetObjectElement, which sets fixed object attributes and takes its
 * children from GetChildrenForObjectTag. Those children are the list from GetParamTags with the
 * embed tag from GetEmbedTag added at the end. Every value is read from args.VideoPlayerOptions,
 * and args.Buffer must also be non-null. The methods are virtual, except GetParamTag, so a
 * subclass can change the params or the embed without rewriting the rest.
 */
namespace Sitecore.Video.Brightcove.Pipelines.RenderPlayer
{
  using System.Collections.Generic;
  using System.Xml.Linq;
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Player;

  public class GetObjectTag
  {
    public virtual void Process(RenderPlayerArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.Buffer, "args.Buffer");

      var objectElement = this.GetObjectElement(args);

      if (objectElement != null)
      {
        // ToString serializes the element and XML-escapes attribute values, so option text such as
        // a colour cannot break out of the markup.
        args.Buffer.Append(objectElement.ToString());
      }
    }

    /// <summary>
    /// Builds the object element; its children are the param tags followed by the embed tag.
    /// </summary>
    protected virtual XElement GetObjectElement(RenderPlayerArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.VideoPlayerOptions, "args.VideoPlayerOptions");

      var videoPlayerOptions = args.VideoPlayerOptions;

      // When the List<XElement> is passed as content, each element becomes a child in list order.
      return new XElement(
        "object",
        new XAttribute("id", videoPlayerOptions.ObjectTagId),
        new XAttribute("class", "BrightcoveExperience"),
        new XAttribute("codebase", "http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=9,0,47,0"),
        this.GetChildrenForObjectTag(args));
    }

    protected virtual List<XElement> GetChildrenForObjectTag(RenderPlayerArgs args)
    {
      var paramTags = this.GetParamTags(args);
      // GetChildrenForObjectTag modifies the list from GetParamTags in place. An override of
      // GetParamTags must therefore return a list that can be modified, and the embed tag ends up
      // as the last child.
      paramTags.Add(this.GetEmbedTag(args));

      return (paramTags);
    }

    /// <summary>
    /// XAttribute turns any non-bool value into text, so a width of 480 is written as "480". A null
    /// value is written as an empty attribute rather than dropped.
    /// </summary>
    protected XElement GetParamTag(string name, object value)
    {
      if (value is bool)
      {
        // The markup expects lowercase booleans: true becomes "true" rather than "True".
        value = ((bool)value).ToString().ToLower();
      }

      return new XElement(
        "param",
        new XAttribute("name", name),
        new XAttribute("value", value ?? string.Empty));
    }

    protected virtual List<XElement> GetParamTags(RenderPlayerArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.VideoPlayerOptions, "args.VideoPlayerOptions");

      var videoPlayerOptions = args.VideoPlayerOptions;
      // A null or empty PlayerId fails TryParse, so it is written as playerKey with an empty
      // value.
      var idValue = videoPlayerOptions.PlayerId;
      long longIdValue;
      // A purely numeric id is sent as playerID and anything else as playerKey. For example,
      // "12345" becomes playerID and "AQ~~abc" becomes playerKey.
      var playerTagName = long.TryParse(idValue, out longIdValue) ? "playerID" : "playerKey";

      // The order of this list is the order the param tags appear in the markup. A null
      // BackgroundColor or WMode gives an empty value rather than leaving the param out.
      var paramTags = new List<XElement>()
                        {
                          this.GetParamTag("bgcolor", videoPlayerOptions.BackgroundColor),
                          this.GetParamTag("width", videoPlayerOptions.Width),
                          this.GetParamTag("height", videoPlayerOptions.Height),
                          this.GetParamTag(playerTagName, videoPlayerOptions.PlayerId),
                          this.GetParamTag("isVid", true),
                          this.GetParamTag("autoStart", videoPlayerOptions.AutoStart),
                          this.GetParamTag("isUI", true),
                          this.GetParamTag("dynamicStreaming", true),
                          this.GetParamTag("wmode", videoPlayerOptions.WMode),
                          this.GetParamTag("templateLoadHandler", "onTemplateLoad"),
                          this.GetParamTag("includeAPI", true),
                          this.GetParamTag("htmlFallback", true),
                        };

      // Only the first matching branch adds a content param. -1 marks an unset video or playlist
      // id, and in that case no content param is added at all.
      if (videoPlayerOptions.PlaylistType.Equals(Communication.PlayerPlaylistTypeOptions.None) && videoPlayerOptions.VideoId != -1L)
      {
        paramTags.Add(this.GetParamTag("@videoPlayer", videoPlayerOptions.VideoId));
      }
      else if (videoPlayerOptions.PlaylistType.Equals(Communication.PlayerPlaylistTypeOptions.Tabbed) && videoPlayerOptions.PlaylistIds != null)
      {
        paramTags.Add(this.GetParamTag("@playlistTabs", videoPlayerOptions.PlaylistIdsAsString));
      }
      else if (videoPlayerOptions.PlaylistType.Equals(Communication.PlayerPlaylistTypeOptions.ComboBox) && videoPlayerOptions.PlaylistIds != null)
      {
        paramTags.Add(this.GetParamTag("@playlistCombo", videoPlayerOptions.PlaylistIdsAsString));
      }
      else if (videoPlayerOptions.PlaylistType.Equals(Communication.PlayerPlaylistTypeOptions.VideoList) && videoPlayerOptions.PlaylistId != -1L)
      {
        paramTags.Add(this.GetParamTag("@videoList", videoPlayerOptions.PlaylistId));
      }

      return (paramTags);
    }

    /// <summary>
    /// The embed fallback always names a single video, even for playlist players, and uses the same
    /// ID-or-key rule as the param tags.
    /// </summary>
    protected virtual XElement GetEmbedTag(RenderPlayerArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.VideoPlayerOptions, "args.VideoPlayerOptions");

      var videoPlayerOptions = args.VideoPlayerOptions;
      string playerIdName;
      long lngValue;

      // This repeats the ID-or-key test from GetParamTags. Changing only one of the two would make
      // the object params and the embed fallback name different players.
      if (long.TryParse(videoPlayerOptions.PlayerId, out lngValue))
      {
        playerIdName = "&playerID=" + videoPlayerOptions.PlayerId;
      }
      else
      {
        playerIdName = "&playerKey=" + videoPlayerOptions.PlayerId;
      }

      // With VideoId 42 and PlayerId "123", flashVars becomes
      // "@videoPlayer=42&playerID=123&domain=embed&dynamicStreaming=true". The bool attributes
      // below are written lowercase by XAttribute itself, so they skip the manual lowering that
      // GetParamTag does.
      return new XElement(
        "embed",
        new XAttribute("src", "http://c.brightcove.com/services/viewer/federated_f9?isVid=1"),
        new XAttribute("bgcolor", videoPlayerOptions.BackgroundColor ?? string.Empty),
        new XAttribute("flashVars", string.Format("@videoPlayer={0}{1}&domain=embed&dynamicStreaming=true", videoPlayerOptions.VideoId, playerIdName)),
        new XAttribute("base", "http://admin.brightcove.com"),
        new XAttribute("name", "flashObj"),
        new XAttribute("width", videoPlayerOptions.Width),
        new XAttribute("height", videoPlayerOptions.Height),
        new XAttribute("seamlesstabbing", false),
        new XAttribute("type", "application/x-shockwave-flash"),
        new XAttribute("allowFullScreen", true),
        new XAttribute("swLiveConnect", true),
        new XAttribute("allowScriptAccess", "always"),
        new XAttribute("pluginspage", "http://www.macromedia.com/shockwave/download/index.cgi?P1_Prod_Version=ShockwaveFlash"));
    }
  }
}
