/*
 * Exposes the ContentSilo settings from Sitecore configuration as static properties. Each getter
 * reads its setting again on every access, with no caching. Template lists are split into IDs by
 * Parser.ParseIds, and the container template and level count fall back to defaults.
 */
using Sitecore.Data;
using Sitecore.SharedSource.ContentSilo.Utilities;
using System.Collections.Generic;

namespace Sitecore.SharedSource.ContentSilo
{
    public class Config
    {
        // Properties
        public static ID ContainerTemplateId
        {
            get
            {
                // With no setting, the Folder template ID is used. A configured value that is not
                // a valid ID makes ID.Parse throw.
                return ID.Parse(Sitecore.Configuration.Settings.GetSetting("ContentSilo.ContainerTemplateId", TemplateIDs.Folder.ToString()));
            }
        }

        public static int LevelCount
        {
            get
            {
                // A missing setting gives 3.
                return Sitecore.Configuration.Settings.GetIntSetting("ContentSilo.LevelCount", 3);
            }
        }

        public static IEnumerable<ID> SupportedContainerTemplates
        {
            get
            {
                // The key read here is "ContentSilo.SupportedHostTemplates", not one named after
                // this property.
                return Parser.ParseIds(Sitecore.Configuration.Settings.GetSetting("ContentSilo.SupportedHostTemplates"));
            }
        }

        public static IEnumerable<ID> SupportedItemTemplates
        {
            get
            {
                return Parser.ParseIds(Sitecore.Configuration.Settings.GetSetting("ContentSilo.SupportedItemTemplates"));
            }
        }

        public static string UrlValidation
        {
            get
            {
                // The raw setting string is returned without a default.
                return Sitecore.Configuration.Settings.GetSetting("ContentSilo.UrlValidation");
            }
        }
    }
}
