using System;
using System.Collections.Specialized;
using System.Web;
using Sitecore.Analytics;
using Sitecore.Configuration;
using Sitecore.Ooyala.Manager.Constants;

namespace Sitecore.Ooyala.Layouts.OoyalaVideoPlayer
{
    /// <summary>
    /// This web form is Sitecore control simulation for Ooyala video player
    /// </summary>
    public partial class Default : System.Web.UI.Page
    {
        /// <summary>
        /// Hides tracker and fires when page is loaded
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // With analytics enabled, tracking of this player page is cancelled so it is not
            // recorded as a page visit.
            if (Settings.Analytics.Enabled)
            {
                Tracker.CurrentPage.Cancel();
            }

            if (!this.Page.IsPostBack && Settings.Analytics.Enabled)
            {
                // On first load the tracker page is kept in session for later requests.
                Session[OoyalaConstants.Names.SessionKeys.TrackerCurrentPage] = Tracker.CurrentPage;
            }
        }

        /// <summary>
        /// Capture the RTE last modified URL to get mode info(Edit, Debug, Preview)
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data</param>
        protected void RTEInfoUpdatePanel_Load(object sender, EventArgs e)
        {
            // The hidden field holds the URL most recently loaded in the rich text editor, or the
            // marker "ribbon".
            string modUrl = this.RTEInfoHiddenField.Value;
            if (!string.IsNullOrEmpty(modUrl))
            {
                this.SetSessionInfo(modUrl);

                var arrLinks = modUrl.Split('/');
                if (arrLinks.Length > 3 && arrLinks[3] == "sitecore")
                {
                    Session[OoyalaConstants.Names.SessionKeys.IsRTERenderingInBackend] = true;
                }
                else
                {
                    Session[OoyalaConstants.Names.SessionKeys.IsRTERenderingInBackend] = false;
                }
            }
        }

        /// <summary>
        /// Gets mode info from RTE last modified URL
        /// </summary>
        /// <param name="pageUrl">RTE Last modified URL</param>
        private void SetSessionInfo(string pageUrl)
        {
            // To prevent incorrect work when we take ModURl info from Item Preview before Page_Init
            if (pageUrl == "ribbon")
            {
                Session[OoyalaConstants.Names.SessionKeys.IsNormal] = false;
                Session[OoyalaConstants.Names.SessionKeys.IsDebugging] = false;
                return;
            }

            // Any other value must be an absolute URI, or this constructor throws.
            Uri uri = new Uri(pageUrl);
            NameValueCollection query = HttpUtility.ParseQueryString(uri.Query);

            var scMode = query.Get("sc_mode");
            var scDebug = query.Get("sc_debug");

            switch (scMode)
            {
                // A missing, empty or "normal" sc_mode counts as normal mode; any other mode does
                // not.
                case "":
                case "normal":
                case null:
                    Session[OoyalaConstants.Names.SessionKeys.IsNormal] = true;
                    break;
                default:
                    Session[OoyalaConstants.Names.SessionKeys.IsNormal] = false;
                    break;
            }

            if (string.IsNullOrEmpty(scDebug))
            {
                Session[OoyalaConstants.Names.SessionKeys.IsDebugging] = false;
            }
            else
            {
                // Any non-empty sc_debug value other than "0" turns debugging on.
                Session[OoyalaConstants.Names.SessionKeys.IsDebugging] = (scDebug != "0");
            }
        }
    }
}
