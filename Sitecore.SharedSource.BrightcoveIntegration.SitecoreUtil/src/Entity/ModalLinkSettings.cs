using System.Collections.Generic;
using System.Linq;

using Sitecore;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;

namespace Sitecore.SharedSource.BrightcoveIntegration.SitecoreUtil.Entity
{
    #region Manages the modal link setting

    /// <summary>
    /// Modal link setting
    /// </summary>
    public class ModalLinkSettings
    {
        public Item thisItem;          // the item
        /// <summary>
        /// Null means the Domain field has not been read yet.
        /// </summary>
        private string _Domain = null;
           
        public ModalLinkSettings()
        {
        }

        public ModalLinkSettings(Item i)
        {
            thisItem = i;
        }

        #region Properties

        public ID ID
        {
            // Requires thisItem; the parameterless constructor leaves it null.
            get { return thisItem.ID; }
        }

        public string Domain
        {
            get
            {
                // The field is read once and cached, so later edits to the item are not seen by
                // this instance.
                if (_Domain == null) _Domain = thisItem["Domain"];
                return _Domain;
            }
        }

        #endregion

        #region Get Modal Link Setting

        /// <summary>
        /// Get the modal link dialog settings item using default domain and it is in content database
        /// </summary>
        /// <returns>ModalLinkSettings item</returns>
        public static ModalLinkSettings GetModalLinkSettings()
        {
            return GetModalLinkSettings("default", Sitecore.Context.Database);
        }

        /// <summary>
        /// Get the modal link dialog settings item using specified domain and it is in default content database
        /// </summary>
        /// <param name="domain">Domain name to lookup</param>
        /// <returns>ModalLinkSettings item</returns>
        public static ModalLinkSettings GetModalLinkSettings(string domain)
        {
            return GetModalLinkSettings(domain, Sitecore.Context.Database);
        }

        /// <summary>
        /// Get the modal link dialog settings item using specified domain and it is in specified content database
        /// </summary>
        /// <param name="domain">Domain name to lookup</param>
        /// <param name="DB">Database to lookup</param>
        /// <returns>ModalLinkSettings item</returns>
        public static ModalLinkSettings GetModalLinkSettings(string domain, Database DB)
        {
            // All settings live under this fixed root item. If the item is missing from DB, the
            // result is null.
            Item item = DB.GetItem("{2F1ECBC7-23D9-49DF-8623-B8D60ED33D8D}");
            if (item != null)
            {
                List<Item> settingsItems = item.ChildrenByTemplateRecursive(Constants.ModalLinkSettingsTemplate);

                if (settingsItems.Count > 0)
                {
                    // Domain must match the field exactly and case-sensitively. If several
                    // settings share a domain, the first in recursive child order wins.
                    Item modalLinkSetting = settingsItems.Where(setting => setting["Domain"] == domain).FirstOrDefault();

                    if (modalLinkSetting != null)
                    {
                        return new ModalLinkSettings(modalLinkSetting);
                    }
                    else
                    {
                        // An unknown domain falls back to the "default" setting. The result is
                        // null if neither exists.
                        if (domain != "default")
                        {
                            Item defaultSetting = settingsItems.Where(setting => setting["Domain"] == "default").FirstOrDefault();

                            if (defaultSetting != null)
                            {
                                return new ModalLinkSettings(defaultSetting);
                            }
                        }
                    }
                }
            }

            return null;
        }

        #endregion
    }

    #endregion
}
