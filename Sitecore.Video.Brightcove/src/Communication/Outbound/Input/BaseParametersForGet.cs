/*
 * Base for GET request parameters. Each subclass fixes the command name, which is sent under the
 * "command" query-string key and cannot change afterward.
 */
namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  public abstract class BaseParametersForGet
  {
    #region Constructors
    protected BaseParametersForGet(string command)
    {
      Command = command;
    }
    #endregion

    #region Properties
    [QueryStringValue(Name = "command")]
    public string Command { get; private set; }
    #endregion
  }
}
