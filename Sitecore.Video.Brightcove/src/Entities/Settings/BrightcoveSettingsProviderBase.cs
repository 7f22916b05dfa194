/*
 * Declares the contract for modal link settings providers: three lookups that differ in whether
 * the caller supplies the domain and the database.
 */
using System.Configuration.Provider;
using Sitecore.Data;

namespace Sitecore.Video.Brightcove.Entities.Settings
{
    public abstract class BrightcoveSettingsProviderBase : ProviderBase
    {
        protected BrightcoveSettingsProviderBase() { }

        public abstract Items.ModalLinkSettingsItem GetModalLinkSettings();

        public abstract Items.ModalLinkSettingsItem GetModalLinkSettings(string domain);

        public abstract Items.ModalLinkSettingsItem GetModalLinkSettings(string domain, Database database);
    }
}
