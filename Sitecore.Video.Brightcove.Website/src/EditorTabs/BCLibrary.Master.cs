/*
 * Shows one of two script placeholders in the master page of the Brightcove editor tabs, depending
 * on the requesting browser. Internet Explorer gets phJSIE, and Firefox or WebKit browsers get
 * phJSFF.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

// ReSharper disable once CheckNamespace
namespace Sitecore.Video.Brightcove.Website.EditorTabs
{
    public class BCLibrary : MasterPage
    {
        protected HtmlHead Head1;
        protected PlaceHolder phJSIE;
        protected PlaceHolder phJSFF;
        protected ContentPlaceHolder Head;
        protected HtmlForm form1;
        protected ContentPlaceHolder MainContent;

        #region Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            // The two checks do not depend on each other, so a browser that none of the UIUtil
            // checks recognises gets neither script placeholder.
            phJSIE.Visible = UIUtil.IsIE();
            phJSFF.Visible = UIUtil.IsFirefox() || UIUtil.IsWebkit();
        }

        #endregion Methods
    }
}
