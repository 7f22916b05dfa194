// Stand-in for the host's item version number. The stand-in keeps one version of each item.
namespace Sitecore.Data
{
    public class Version
    {
        public static readonly Version First = new Version(1);

        public Version(int number)
        {
            Number = number;
        }

        public int Number { get; private set; }

        public override string ToString()
        {
            return Number.ToString();
        }
    }
}
