using System;
using System.Web;
using Sitecore.Data.Items;
using Sitecore.Ooyala.Manager.Constants;
using Sitecore.Ooyala.OoyalaControls.RTE;
using Sitecore.Web.UI.HtmlControls;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Ooyala.OoyalaControls
{
    /// <summary>
    /// The InsertPlayerWizard dialog, the datasource dialog of the player rendering (GetDialogUrl): the
    /// search and preview of the asset dialog, and the player's size. OK hands the chosen video or
    /// channel's ID back as the datasource and leaves the width and height in the session under that
    /// ID, where the page editor's InsertRendering gives them to the inserted rendering.
    /// </summary>
    public class InsertPlayerWizard : InsertAssetForm
    {
        #region Protected controls

        protected Edit PlayerWidth;
        protected Edit PlayerHeight;

        #endregion

        protected override void OnOK(object sender, EventArgs args)
        {
            Item item = SelectedItem;
            if (item != null)
            {
                HttpContext.Current.Session[OoyalaConstants.Names.SessionKeys.SCOoyalaIsertedRenderingWidth + item.ID] = PlayerWidth.Value;
                HttpContext.Current.Session[OoyalaConstants.Names.SessionKeys.SCOoyalaIsertedRenderingHeight + item.ID] = PlayerHeight.Value;
                SheerResponse.SetDialogValue(item.ID.ToString());
            }

            base.OnOK(sender, args);
        }
    }
}
