/*
 * Base for synchronizers: each assignment to ExetuteStatus stores the text and raises
 * OnExetuteStatusChanged if anyone subscribed. Subclasses implement Synchronize and report
 * progress through that property.
 */
namespace Sitecore.Ooyala.Manager.AccountManagers
{
  public abstract class SyncExetuter : ContentManager
  {
    private string exetuteStatus = string.Empty;
    public delegate void ExetuteStatusChangedHandler(string message);

    public event ExetuteStatusChangedHandler OnExetuteStatusChanged;

    public string ExetuteStatus
    {
      get{
        return exetuteStatus;
      }
      set{
        exetuteStatus = value;
        if (OnExetuteStatusChanged != null){
          OnExetuteStatusChanged(value);
        }
      }
    }
    public abstract Enums.SyncContentStatus Synchronize();
  }
}
