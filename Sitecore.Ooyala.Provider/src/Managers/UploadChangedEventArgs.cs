/*
 * An immutable progress report that pairs an asset's embed code with a completion percentage, both
 * fixed at construction.
 */
namespace Sitecore.Ooyala.Provider.Managers
{
  public class UploadChangedEventArgs
  {
    public UploadChangedEventArgs(string embedCode, int percent)
    {
      this.EmbedCode = embedCode;
      this.ProgressPercentage = percent;
    }

    public string EmbedCode { get; private set; }
    public int ProgressPercentage { get; private set; }
  }
}
