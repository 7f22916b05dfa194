/*
 * Gives static access to modal link settings by forwarding each call to the provider that
 * Sitecore's ProviderHelper resolves from the brightcoveSettingsManager configuration name. The
 * static constructor sets Helper before any member reads it. The overloads differ only in how much
 * they leave to the provider's defaults.
 */
using Sitecore.Configuration;
using Sitecore.Data;

namespace Sitecore.Video.Brightcove.Entities.Settings
{
    public class BrightcoveSettingsManager
    {
        static BrightcoveSettingsManager()
        {
            Helper = new ProviderHelper<BrightcoveSettingsProviderBase, BrightcoveSettingsProviderCollection>("brightcoveSettingsManager");
        }

        public static BrightcoveSettingsProviderBase Provider
        {
            get { return Helper.Provider; }
        }

        public static BrightcoveSettingsProviderCollection Providers
        {
            get { return Helper.Providers; }
        }
        
        /// <summary>
        /// Leaves both domain and database to the provider; BrightcoveSettingsProvider picks
        /// default and the context database.
        /// </summary>
        public static Items.ModalLinkSettingsItem GetModalLinkSettings()
        {
            return Provider.GetModalLinkSettings();
        }

        public static Items.ModalLinkSettingsItem GetModalLinkSettings(string domain)
        {
            return Provider.GetModalLinkSettings(domain);
        }

        public static Items.ModalLinkSettingsItem GetModalLinkSettings(string domain, Database database)
        {
            return Provider.GetModalLinkSettings(domain, database);
        }

        private static readonly ProviderHelper<BrightcoveSettingsProviderBase, BrightcoveSettingsProviderCollection> Helper;
    }
}
