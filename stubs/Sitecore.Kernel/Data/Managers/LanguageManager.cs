// Stand-in for the host's language manager: the languages of a database are its items below
// /sitecore/system/Languages, by name.
using System.Linq;
using Sitecore.Data.Items;
using Sitecore.Globalization;

namespace Sitecore.Data.Managers
{
    public static class LanguageManager
    {
        public static Language[] GetLanguages(Database database)
        {
            Item languages = database.GetItem("/sitecore/system/Languages");
            return languages == null ? new Language[0] : languages.Children.Select(l => Language.Parse(l.Name)).ToArray();
        }
    }
}
