/*
 * Holds one account's API tokens, URLs and options; the publisher id is fixed by the constructor
 * and the other fields stay settable.
 */
namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  /// <summary>
  /// There is no Equals or GetHashCode override, so a HashSet of these keeps two instances with the
  /// same PublisherId as separate entries.
  /// </summary>
  public class ApiAccountSettings
  {
    public ApiAccountSettings(long publisherId)
    {
      PublisherId = publisherId;
    }

    public long PublisherId { get; private set; }

    public string AccountName { get; set; }

    public string AccountType { get; set; }

    public string ReadToken { get; set; }

    public string ReadUrl { get; set; }

    public string WriteToken { get; set; }

    public string WriteUrl { get; set; }

    public bool SyncInactiveVideos { get; set; }
      
  }
}
