// Stand-in for the host's sublayout control: it places the user control (.ascx) at its Path and hands
// it the datasource and parameters of its rendering, which the user control reads from its parent.
using System;
using System.Web.UI;

namespace Sitecore.Web.UI.WebControls
{
    public class Sublayout : Control
    {
        /// <summary>The virtual path of the user control.</summary>
        public string Path { get; set; }

        /// <summary>The datasource of the rendering: an item's ID or path, empty when none was chosen.</summary>
        public string DataSource { get; set; }

        /// <summary>The parameters of the rendering ("Width=640&amp;Height=360").</summary>
        public string Parameters { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Controls.Add(Page.LoadControl(Path));
        }
    }
}
