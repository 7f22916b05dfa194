using System;
using System.Linq;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.OoyalaControls.RTE;
using Sitecore.Ooyala.Provider.Logic;
using Sitecore.Ooyala.Provider.Managers;
using Sitecore.Web;
using Sitecore.Web.UI.HtmlControls;

namespace Sitecore.Ooyala.OoyalaControls
{
    /// <summary>
    /// SelectPlayerRendering.
    /// </summary>
    public class SelectPlayerRendering : InsertAssetForm
    {
        #region Protected controls

        protected Listbox players;

        #endregion

        private Item mediaItem;

        /// <summary>
        /// Gets or sets the SelectedItem item.
        /// </summary>
        /// <value>The SelectedItem item.</value>
        protected Item MediaItem
        {
            get
            {
                // This uses the same "id" server property as SelectedItem in the base form, so
                // both refer to the same stored item.
                if (mediaItem == null && Context.ClientPage.ServerProperties["id"] != null)
                    return mediaItem = Context.ContentDatabase.GetItem(new ID(Context.ClientPage.ServerProperties["id"].ToString()));

                return mediaItem;
            }

            set
            {
                // Assigning null leaves the stored ID unchanged.
                if (value != null)
                    Context.ClientPage.ServerProperties["id"] = value.ID.ToString();
            }
        }

        /// <summary>
        /// Raises the load event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        /// <remarks>
        /// This method notifies the server control that it should perform actions common to each HTTP
        /// 				request for the page it is associated with, such as setting up a database query. It is more efficient
        /// 				to perform these common tasks in this method then to repeat them for each control.
        /// 				<para>
        /// 				<br/><b>Operation</b>: override <code>OnLoad</code> in your class</para>
        /// 				<para>
        /// 				<br/>If you override this method then you must call the <code>OnLoad</code> method on the base class.</para>
        /// </remarks>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The list is built only on the first load. Postback events keep the controls that
            // already exist.
            if (Context.ClientPage.IsEvent)
            {
                return;
            }

            // The media item comes from the "Id" query string. Without it, the player list stays
            // empty.
            string itemId = WebUtil.GetQueryString("Id");
            if (string.IsNullOrEmpty(itemId))
                return;

            Item media = Context.ContentDatabase.GetItem(new ID(itemId));
            if (media == null)
                return;

            MediaItem = media;
            Item accountItem = AccountHelper.GetAccountItem(media);

            if (accountItem == null)
                return;

            try
            {
                // All player items anywhere under the account are offered as choices.
                var playerItems
                    = accountItem.Axes.GetDescendants().Where(pl => pl.TemplateID == Templates.Player.TemplateID).ToList();

                string apiKey = accountItem[Templates.Account.ApiKey];
                string apiSecret = accountItem[Templates.Account.ApiSecret];

                // Without API credentials, the current player cannot be looked up, so no list is
                // built.
                if (string.IsNullOrEmpty(apiKey) || string.IsNullOrEmpty(apiSecret))
                    return;

                var mediaMgr = new MediaManager
                {
                    Account = new Account(apiKey, apiSecret)
                };

                // The player now assigned on the service decides which entry is preselected.
                string selectedPlayerId = mediaMgr.GetPlayerID(media[Templates.MediaElement.Embed]);
                foreach (Item playerItem in playerItems)
                {
                    var li = new ListItem();
                    players.Controls.Add(li);
                    li.Header = playerItem.Name;
                    li.Value = playerItem[Templates.Player.ID];
                    // Each list entry's ID is derived from the player item's ID, so the IDs are
                    // unique within the page.
                    li.ID = Control.GetUniqueID(playerItem.ID.ToString());
                    li.Selected = selectedPlayerId == li.Value;
                }
            }
            catch (Exception ex)
            {
                Log.Info("Select Player Rendering failed. An exception is: " + ex.Message, this);
            }
        }

        /// <summary>
        /// Handles a click on the OK button.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Arguments</param>
        /// <remarks>
        /// When the user clicks OK, the dialog is closed by calling
        /// the <see cref="Sitecore.Web.UI.Sheer.ClientResponse.CloseWindow"/> method.
        /// </remarks>
        protected override void OnOK(object sender, EventArgs args)
        {
            // Without a selected player, the dialog stays open.
            ListItem li = players.SelectedItem;
            if (li == null)
                return;
            string playerId = li.Value;
            Item media = MediaItem;
            if (media == null)
                return;

            Item accountItem = AccountHelper.GetAccountItem(media);
            string apiKey = accountItem[Templates.Account.ApiKey];
            string apiSecret = accountItem[Templates.Account.ApiSecret];

            if (string.IsNullOrEmpty(apiKey) || string.IsNullOrEmpty(apiSecret))
                return;

            var mediaMgr = new MediaManager
            {
                Account = new Account(apiKey, apiSecret)
            };

            // The player is assigned on the service before the dialog closes. When the media item
            // or the credentials are missing, the method returns early and the dialog stays open.
            mediaMgr.SetPlayer(media[Templates.MediaElement.Embed], playerId);
            base.OnOK(sender, args);
        }
    }
}
