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

        public override string ToString()
        {
            return id.Guid.ToString("N").ToUpperInvariant();
        }
    }
}
