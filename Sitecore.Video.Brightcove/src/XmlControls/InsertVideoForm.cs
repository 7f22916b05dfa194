/*
 * Variant of the video dialog that inserts a hyperlink to the player instead of embedded player
 * markup. OnOK builds the markup through GetMarkup, then either returns it as the dialog value in
 * webedit mode or passes it to the scCloseLink client script. Its GetVideoPlayerOptions override
 * switches rendering to a hyperlink and sets the link text from the editor's selected text. It
 * also adds tag attributes from the current host's modal link settings and iframe and size query
 * parameters.
 */
using System.Collections.Generic;
using System.Web;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.Entities.Settings;
using Sitecore.Video.Brightcove.Player;
using Sitecore.Web;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Video.Brightcove.XmlControls
{
    /// <summary>
    ///     Insert Video Form.
    /// </summary>
    public class InsertVideoForm : BaseVideoForm
    {
        /// <summary>
        /// Handles a click on the OK button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        protected override void OnOK(object sender, System.EventArgs args)
        {
            Assert.ArgumentNotNull(sender, "sender");
            Assert.ArgumentNotNull(args, "args");
            var markup = GetMarkup();
            if (!string.IsNullOrEmpty(markup))
            {
                // webedit hands the markup back as the dialog value and lets the base DialogForm
                // close.
                if (Mode == "webedit")
                {
                    SheerResponse.SetDialogValue(markup);
                    base.OnOK(sender, args);
                    return;
                }
                // Relies on GetMarkup having escaped the markup for JavaScript.
                SheerResponse.Eval(string.Format("scCloseLink({0})", markup));
            }
        }

        protected override VideoPlayerOptions GetVideoPlayerOptions(PlayerItem playerItem, BaseBrightcoveMediaItem mediaItem)
        {
            var options = base.GetVideoPlayerOptions(playerItem, mediaItem);
            options.VideoPlayerRenderType = VideoPlayerRenderType.Hyperlink;
            options.LinkText =GetSelectedText(mediaItem);
            options.LinkTagAttributes= GetLinkAttributes(Database);
            var additionalParameters = options.AdditionalQueryStringParameters;
            if (additionalParameters == null)
            {
                additionalParameters = new Dictionary<string, string>();
                options.AdditionalQueryStringParameters = additionalParameters;
            }

            // Height and width are padded by 25, so a 270x480 player gives height 295 and width
            // 505. Dictionary.Add throws if the options already hold any of these keys.
            additionalParameters.Add("iframe", "true");
            additionalParameters.Add("height", (options.Height + 25).ToString());
            additionalParameters.Add("width", (options.Width + 25).ToString());

            return options;
        }

        protected virtual string GetSelectedText(BaseBrightcoveMediaItem mediaItem)
        {
            Assert.ArgumentNotNull(mediaItem, "mediaItem");
            //Query string properties.
            var selectedText = HttpUtility.UrlDecode(WebUtil.GetQueryString("selectedText"));
            // When the selection is an anchor, only the text between the first '>' and the next
            // '<' is kept, so <a href="x">Watch</a> gives "Watch".
            if (selectedText.Contains("href="))
            {
                selectedText = selectedText.Split(new[] { '>' })[1];
                selectedText = selectedText.Split(new[] { '<' })[0];
            }

            // An empty selection gets a default text, such as "Click To Watch " followed by the
            // media item's Brightcove name.
            if (string.IsNullOrEmpty(selectedText))
            {
                selectedText = "Click To Watch " + mediaItem.BrightcoveName;
            }
            return selectedText;
        }

        protected virtual Dictionary<string, string> GetLinkAttributes(Database database)
        {
            // Modal link settings are looked up per lower-cased host name. Only children with the
            // LinkAttribute template add their Key and Value fields, and no settings yields an
            // empty dictionary. A repeated Key makes Add throw.
            var hostname = HttpContext.Current.Request.Url.Host.ToLower();
            var modalLinkSettings = BrightcoveSettingsManager.GetModalLinkSettings(hostname, database);
            Dictionary<string, string> target = new Dictionary<string, string>();
            if (modalLinkSettings != null)
            {
                foreach (Item child in modalLinkSettings.InnerItem.GetChildren())
                {
                    if (child.TemplateID.Equals(BrightcoveTemplates.LinkAttribute.ID))
                    {
                        target.Add(child["Key"], child["Value"]);
                    }
                }
            }
            return target;
        }
    }
}
