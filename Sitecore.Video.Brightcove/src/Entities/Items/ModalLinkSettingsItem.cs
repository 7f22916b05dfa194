/*
 * Wraps an item that has a Domain field. The implicit cast returns null when that field is absent,
 * and Domain reads the field once and then caches the value.
 */
namespace Sitecore.Video.Brightcove.Entities.Items
{
	using Sitecore.Data.Items;

  public class ModalLinkSettingsItem : CustomItem
  {
    public ModalLinkSettingsItem(Item item)
      : base(item)
    {
    }

    public static implicit operator ModalLinkSettingsItem(Item item)
    {
      return item.Fields["Domain"] == null ? null : new ModalLinkSettingsItem(item);
    }

    private string _Domain;
    public string Domain
    {
      get
      {
        return _Domain ?? (_Domain = InnerItem["Domain"]);
      }
    }
  }
}
