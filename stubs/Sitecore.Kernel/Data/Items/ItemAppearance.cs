// Stand-in for the host's item appearance: whether the content editor hides the item (a value kept under a
// field ID of the stand-in's own, which no template names) and the name it shows (its __Display name field,
// else the item name).
namespace Sitecore.Data.Items
{
    public class ItemAppearance
    {
        private static readonly ID HiddenField = new ID("{5C1A0003-0000-4000-8000-000000000105}");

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
