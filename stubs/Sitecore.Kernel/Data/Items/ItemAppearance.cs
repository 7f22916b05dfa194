// Stand-in for the host's item appearance: whether the content editor hides the item (its __Hidden field)
// and the name it shows (its __Display name field, else the item name).
namespace Sitecore.Data.Items
{
    public class ItemAppearance
    {
        private static readonly ID HiddenField = new ID("{39C4902E-9960-4469-AEEF-E878E9C8218F}");

        private readonly Item item;

        internal ItemAppearance(Item item)
        {
            this.item = item;
        }

        public bool Hidden
        {
            get { return item[HiddenField] == "1"; }
            set { item[HiddenField] = value ? "1" : string.Empty; }
        }

        public string DisplayName
        {
            get { return string.IsNullOrEmpty(item[FieldIDs.DisplayName]) ? item.Name : item[FieldIDs.DisplayName]; }
            set { item[FieldIDs.DisplayName] = value; }
        }
    }
}
