// Stand-in for the host's item helpers: a valid item name leaves out the characters of the
// InvalidItemNameChars setting, is trimmed and is at most MaxItemNameLength long.
using System.Linq;
using Sitecore.Configuration;

namespace Sitecore.Data.Items
{
    public static class ItemUtil
    {
        public static string ProposeValidItemName(string name)
        {
            string invalid = Settings.GetSetting("InvalidItemNameChars", "\\/:?\"<>|[]");
            string valid = new string(name.Where(c => invalid.IndexOf(c) < 0).ToArray()).Trim();
            return valid.Length > Settings.MaxItemNameLength ? valid.Substring(0, Settings.MaxItemNameLength).Trim() : valid;
        }
    }
}
