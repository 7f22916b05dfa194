/*
 * A completion notice fixed to one embed code; ExceptionMessage stays null until assigned after
 * construction.
 */
namespace Sitecore.Ooyala.Provider.Managers
{
  public class UploadCompletedEventArgs
  {
    public UploadCompletedEventArgs(string embedCode)
    {
      this.EmbedCode = embedCode;
    }

    public string EmbedCode { get; private set; }
    public string ExceptionMessage { get; set; }
  }
}
