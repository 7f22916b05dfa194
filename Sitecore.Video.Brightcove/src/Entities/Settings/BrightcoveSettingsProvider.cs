/*
 * Looks up modal link settings items stored as children of one fixed settings item, choosing the
 * child whose Domain field matches and falling back to the default domain.
 */
using System.Linq;
using Sitecore.Data;
using Sitecore.Data.Items;
using Items = Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Entities.Settings
{
    public class BrightcoveSettingsProvider : BrightcoveSettingsProviderBase
    {
        public override Items.ModalLinkSettingsItem GetModalLinkSettings()
        {
            return GetModalLinkSettings("default", Context.Database);
        }

        public override Items.ModalLinkSettingsItem GetModalLinkSettings(string domain)
        {
            return GetModalLinkSettings(domain, Context.Database);
        }

        protected virtual ID BrightcoveSettingsItem
        {
            get { return _BrightcoveSettingsItem; }
        }

        /// <summary>
        /// Returns null when the settings item or every ModalLinkSettings child is missing. For
        /// domain shop with children whose Domain is default and blog, no exact match exists, so
        /// the default child is returned.
        /// </summary>
        public override Items.ModalLinkSettingsItem GetModalLinkSettings(string domain, Database database)
        {
            var settingsItem = database.GetItem(BrightcoveSettingsItem);

            if (settingsItem == null)
            {
                return null;
            }
            
            var settings = Items.VideoEntityManager.GetChildrenByTemplateId(settingsItem, Items.BrightcoveTemplates.ModalLinkSettings.ID);

            if (settings == null || settings.Length == 0)
            {
                return null;
            }

            // The comparison is ordinal and case-sensitive, and the first matching child wins when
            // several share a domain.
            var settingsItemForDomain = settings.FirstOrDefault(setting => setting["Domain"] == domain);

            // Skipping this step for default avoids repeating the same search.
            if (settingsItemForDomain == null && domain != "default")
            {
                settingsItemForDomain = settings.FirstOrDefault(setting => setting["Domain"] == "default");
            }

            Items.ModalLinkSettingsItem modalLinkSettings = null;

            if (settingsItemForDomain != null)
            {
                modalLinkSettings = settingsItemForDomain;
            }

            return modalLinkSettings;
        }

        private static readonly ID _BrightcoveSettingsItem = new ID("{2F1ECBC7-23D9-49DF-8623-B8D60ED33D8D}");
    }
}
