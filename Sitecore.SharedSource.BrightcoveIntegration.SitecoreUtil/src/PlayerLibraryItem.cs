/*
 * Finds the Sitecore item for a Brightcove player by its numeric player ID and wraps it as an
 * Entity.PlayerItem. The one-argument overload searches the context database, and the two-argument
 * overload does the lookup in any given database.
 */
using System.Linq;
using Sitecore;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Data.Managers;
using Sitecore.Data;
using Sitecore.Text;
using Sitecore.Web.UI.WebControls;

using Sitecore.SharedSource.BrightcoveIntegration.SitecoreUtil.Extensions;

namespace Sitecore.SharedSource.BrightcoveIntegration.SitecoreUtil
{
    /// <summary>
    /// Player Library Item
    /// </summary>
    public class PlayerLibraryItem
    {
        public Item playerLibraryItem;

        public PlayerLibraryItem(Item i)
        {
            playerLibraryItem = i;
        }

        #region Get Player Item

        /// <summary>
        /// Get player library item
        /// </summary>
        public static Entity.PlayerItem GetPlayer(long PlayerID)
        {
            return GetPlayer(PlayerID, Sitecore.Context.Database);
        }

        /// <summary>
        /// Get player library item
        /// </summary>
        public static Entity.PlayerItem GetPlayer(long PlayerID, Database DB)
        {
            Item item = DB.GetItem(Constants.ItemIDs.BrightcoveLibID);

            if (item != null)
            {
                // Compares the "Player ID" field text with the number's decimal string, so player
                // 123 matches only the exact text "123"; a stored "0123" or " 123" does not match.
                var players = item.ChildrenByTemplateRecursive("Brightcove Player")
                                .Where(p => p["Player ID"] == PlayerID.ToString()).ToList();

                // If several players share the ID, the first one returned wins.
                Item playerItem = players.FirstOrDefault();

                if (playerItem != null)
                {
                    return new Entity.PlayerItem(playerItem);
                }
                else
                {
                    return null;
                }
            }

            // Null also comes back when the library root item is not in the database.
            return null;
        }

        #endregion
    }
}
