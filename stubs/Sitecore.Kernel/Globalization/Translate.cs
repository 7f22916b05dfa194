// Stand-in for the host's translation of UI texts. The stand-in's client language is English, the
// language the texts are written in, so a text is only formatted with its arguments.
namespace Sitecore.Globalization
{
    public static class Translate
    {
        public static string Text(string key)
        {
            return key;
        }

        public static string Text(string key, params object[] parameters)
        {
            return string.Format(key, parameters);
        }

        public static string TextByLanguage(string key, Language language)
        {
            return key;
        }

        /// <summary>The text formatted with its arguments; the default text stands for an empty key.</summary>
        public static string TextByLanguage(string key, Language language, string defaultValue, params object[] parameters)
        {
            return string.Format(string.IsNullOrEmpty(key) ? defaultValue : key, parameters);
        }
    }
}
