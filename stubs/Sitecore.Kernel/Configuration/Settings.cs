// Stand-in for the host's settings: <settings><setting name="..." value="..."/></settings> of the merged configuration.
using System.Xml;

namespace Sitecore.Configuration
{
    public static partial class Settings
    {
        /// <summary>The data folder of the site (setting DataFolder, /App_Data by default).</summary>
        public static string DataFolder
        {
            get { return GetSetting("DataFolder", "/App_Data"); }
        }

        public static int MaxItemNameLength
        {
            get { return GetIntSetting("MaxItemNameLength", 100); }
        }

        public static string GetSetting(string name)
        {
            return GetSetting(name, string.Empty);
        }

        public static string GetSetting(string name, string defaultValue)
        {
            var setting = ConfigReader.GetConfigNode("settings/setting[@name='" + name + "']") as XmlElement;
            return setting != null && setting.HasAttribute("value") ? setting.GetAttribute("value") : defaultValue;
        }

        public static int GetIntSetting(string name, int defaultValue)
        {
            int value;
            return int.TryParse(GetSetting(name, null), out value) ? value : defaultValue;
        }

        public static bool GetBoolSetting(string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetSetting(name, null), out value) ? value : defaultValue;
        }
    }
}
