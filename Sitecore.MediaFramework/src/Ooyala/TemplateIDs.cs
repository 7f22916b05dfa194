/*
 * Constant IDs matched against an item's TemplateID; EventTrigger picks a player event by the
 * account item's template, which Account gives for Ooyala accounts.
 */
namespace Sitecore.MediaFramework.Ooyala
{
  using Sitecore.Data;

  /// <summary>
  /// The templates of Ooyala accounts and their media (/sitecore/templates/Media Framework/Ooyala).
  /// </summary>
  public static class TemplateIDs
  {
    public static readonly ID Account = new ID("{3FE10002-0000-4000-8000-000000000011}");

    public static readonly ID Video = new ID("{3FE10002-0000-4000-8000-000000000013}");

    /// <summary>
    /// Channels share the Media Element fields, such as Player, with videos.
    /// </summary>
    public static readonly ID Channel = new ID("{3FE10002-0000-4000-8000-000000000014}");

    public static readonly ID Player = new ID("{3FE10002-0000-4000-8000-000000000015}");

    public static readonly ID Label = new ID("{3FE10002-0000-4000-8000-000000000016}");
  }
}
