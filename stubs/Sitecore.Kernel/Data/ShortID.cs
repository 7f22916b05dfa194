// Stand-in for the host's short item identifier: the ID's 32 hex digits, upper case, without braces or dashes.
namespace Sitecore.Data
{
    public class ShortID
    {
        private readonly ID id;

        public ShortID(ID id)
        {
            this.id = id;
        }

        public static bool IsShortID(string id)
        {
            System.Guid guid;
            return id != null && id.Length == 32 && System.Guid.TryParseExact(id, "N", out guid);
        }

        public static bool TryParse(string id, out ShortID result)
        {
            result = IsShortID(id) ? new ShortID(new ID(System.Guid.ParseExact(id, "N"))) : null;
            return result != null;
        }

        public ID ToID()
        {
            return id;
        }

        public override string ToString()
        {
            return id.Guid.ToString("N").ToUpperInvariant();
        }
    }
}
