/*
 * Sets up a Brightcove video player control on a test page at each load. It takes a player item
 * and a video item from the master database and copies their Brightcove IDs and the player's size
 * onto the control, along with fixed display settings.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WMode = Sitecore.Video.Brightcove.Communication.WModeOptions;
using Sitecore.Configuration;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.UI;

namespace Sitecore.SharedSource.BrightcoveIntegration.Website.layouts.testing
{
    public partial class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            SetVideoPlayer();
        }

        protected void SetVideoPlayer()
        {
            bool isLoggedin = false;

            Sitecore.Data.Database db = Factory.GetDatabase("master");
            // The // axis searches every descendant of the Brightcove Media folder for this
            // template ID, so when several items match, the content tree decides which one is
            // used.
            Sitecore.Data.Items.Item defaultPlayerItem = db.SelectSingleItem("/sitecore/media library/Modules/Brightcove Media//*[@@templateid='{DF96351F-57ED-4C37-93BB-9E0BE8EE2D44}']");
            Sitecore.Data.Items.Item defaultVideoItem = db.SelectSingleItem("/sitecore/media library/Modules/Brightcove Media//*[@@templateid='{5A2C6142-4BCE-4546-9392-64E25F0CE5CE}']");
            
            PlayerItem player = new PlayerItem(defaultPlayerItem);
            VideoItem video = new VideoItem(defaultVideoItem);

            // Player and video IDs come from separate items, so the control shows that video in
            // that player.
            this.vpPlayer.PlayerID = player.BrightcoveId;
            this.vpPlayer.VideoID = video.BrightcoveId;

            this.vpPlayer.Height = player.Height;
            this.vpPlayer.Width = player.Width;
            if (isLoggedin)
            {
                this.vpPlayer.AutoStart = true;
            }
            this.vpPlayer.WMode = "Window";
            this.vpPlayer.VideoList = -1;

            // Emptying both playlist collections leaves the control with only the single video set
            // above.
            this.vpPlayer.PlaylistCombos.Clear();
            this.vpPlayer.PlaylistTabs.Clear();

            this.vpPlayer.CssClass = "BrightcoveExperience";

            WMode wmode = default(WMode);
            try
            {
                // Parses the WMode string into the enum, ignoring case; an unrecognized value
                // leaves the enum at its default.
                wmode = (WMode)Enum.Parse(wmode.GetType(), this.vpPlayer.WMode, true);
            }
            catch
            {
            }
        }
    }
}
