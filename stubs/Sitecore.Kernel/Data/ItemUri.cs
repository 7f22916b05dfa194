// Stand-in for the host's item URI: an item's ID, language, version and database.
using Sitecore.Globalization;
using Sitecore.Text;

namespace Sitecore.Data
{
    public class ItemUri
    {
        public ItemUri(ID itemId, Language language, Version version, string databaseName)
        {
            ItemID = itemId;
            Language = language;
            Version = version;
            DatabaseName = databaseName;
        }

        public ID ItemID { get; private set; }

        public Language Language { get; private set; }

        public Version Version { get; private set; }

        public string DatabaseName { get; private set; }

        /// <summary>Adds the item's id, language (la) and version (vs) to a URL.</summary>
        public void AddToUrlString(UrlString url)
        {
            url["id"] = ItemID.ToString();
            url["la"] = Language.Name;
            url["vs"] = Version.ToString();
        }

        /// <summary>The stand-in's URIs are made from IDs: the item's ID.</summary>
        public string GetPathOrId()
        {
            return ItemID.ToString();
        }

        public override bool Equals(object obj)
        {
            var other = obj as ItemUri;
            return other != null && other.ItemID == ItemID && other.Language.Name == Language.Name && other.Version.Number == Version.Number && other.DatabaseName == DatabaseName;
        }

        public override int GetHashCode()
        {
            return ItemID.GetHashCode();
        }
    }
}
