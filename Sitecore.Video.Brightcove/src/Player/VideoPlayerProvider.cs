/*
 * Turns VideoPlayerOptions into player markup by choosing one of four renderings by render type:
 * embedded markup produced by the brightcoveRenderPlayer pipeline, a bare URL, an anchor tag, or
 * an iframe for any other type. The URL, hyperlink and iframe forms all call GetRenderUrlOnly,
 * which passes the options to ToUrl with a fixed module page path, so changing that path changes
 * all three. Each rendering is a protected virtual method, so a subclass can replace one form
 * without touching the dispatch.
 */
using System;
using System.Configuration.Provider;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Sitecore;
using Sitecore.IO;
using Sitecore.Diagnostics;
using Sitecore.Text;
using Sitecore.Web;
using Sitecore.Xml;
using Sitecore.Video.Brightcove.Pipelines.RenderPlayer;

namespace Sitecore.Video.Brightcove.Player
{
    /// <summary>
    /// Class VideoPlayerProvider.
    /// </summary>
    public class VideoPlayerProvider : VideoPlayerProviderBase
    {
        /// <summary>
        /// Gets the rendered player.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <returns>System.String.</returns>
        public override string GetRenderedPlayer(VideoPlayerOptions options)
        {
            Assert.ArgumentNotNull(options, "options");
			// This check runs before any branch, so a missing or empty player id fails every
			// render type, not only the embedded one.
			Assert.ArgumentNotNullOrEmpty(options.PlayerId, "options.PlayerId must be specified.");

            string markup = null;

            if (options.VideoPlayerRenderType == VideoPlayerRenderType.Embedded)
            {
                markup = this.GetMarkupForPlayer(options);
            }
            else if (options.VideoPlayerRenderType == VideoPlayerRenderType.UrlOnly)
            {
                markup = this.GetRenderUrlOnly(options);
            }
            else if (options.VideoPlayerRenderType == VideoPlayerRenderType.Hyperlink)
            {
                markup = this.GetRenderHyperlink(options);
               
            }
            else
            {
                // Any render type value other than the three matched above falls through to the
                // iframe form.
                markup = this.GetMarkupForIframe(options);
            }


            return markup;
        }

        /// <summary>
        /// Gets the render url only.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <returns>System.String.</returns>
        protected virtual string GetRenderUrlOnly(VideoPlayerOptions options)
        {
            // The path is rooted at the site; ToUrl adds the database and the encoded embedCode
            // parameter to it.
            return options.ToUrl(@"/sitecore modules/Web/Brightcove/Player/Default.aspx");
        }

        /// <summary>
        /// Gets the render hyperlink.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <returns>System.String.</returns>
        protected virtual string GetRenderHyperlink(VideoPlayerOptions options)
        {
            var url = GetRenderUrlOnly(options);

            // A null attribute dictionary gives an empty attribute string, which leaves two spaces
            // between the href and title attributes.
            var attributeDict = options.LinkTagAttributes ?? new Dictionary<string, string>();  

            // Each pair is written as key="value" and pairs are joined by spaces, e.g. newWindow
            // and true give newWindow="true".
            var attributes = string.Join(" ", attributeDict.Select(a => string.Format("{0}=\"{1}\"", a.Key, a.Value)).ToArray());

            // LinkText is used both as the title attribute and as the visible link text.
            return string.Format("<a href=\"{0}\" {1} title=\"{2}\">{3}</a>", url, attributes, options.LinkText, options.LinkText);
        }

        /// <summary>
        /// Gets the markup for iframe.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <returns>System.String.</returns>
        protected virtual string GetMarkupForIframe(VideoPlayerOptions options)
        {

            var url = this.GetRenderUrlOnly(options);
            // The frame is 5 pixels larger than the player in each dimension, e.g. a 480 by 270
            // player gets a 485px by 275px frame.
            return string.Format(@"<iframe scrolling='no' width='{0}px' height='{1}px' style='padding:0; border:none' src='{2}'></iframe>",
                options.Width + 5,
                options.Height + 5,
                url);
        }

		/// <summary>
		/// Gets the markup for player.
		/// </summary>
		/// <param name="options">The options.</param>
		/// <returns>System.String.</returns>
		protected virtual string GetMarkupForPlayer(VideoPlayerOptions options)
		{
			var pipelineArgs = new RenderPlayerArgs(options);

			// The returned markup is whatever the pipeline processors set in PlayerAsHtml on these
			// args.
			Sitecore.Pipelines.CorePipeline.Run("brightcoveRenderPlayer", pipelineArgs);

			return pipelineArgs.PlayerAsHtml;
		}


    }
}
