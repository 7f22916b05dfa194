namespace Sitecore.MediaFramework.Brightcove
{
  using Sitecore.Data;

  public static class FieldIDs
  {
    public static class Player
    {
      /// <summary>
      /// The player's Brightcove ID (field "ID").
      /// </summary>
      public static readonly ID Id = new ID("{D6A9049D-E39E-4040-A608-AA54271F65B6}");
    }
  }
}
