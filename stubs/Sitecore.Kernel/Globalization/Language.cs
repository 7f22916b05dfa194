// Stand-in for the host's content language: a language is known by its name ("en", "da", ...).
namespace Sitecore.Globalization
{
    public class Language
    {
        private Language(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public static Language Parse(string name)
        {
            return new Language(name);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
