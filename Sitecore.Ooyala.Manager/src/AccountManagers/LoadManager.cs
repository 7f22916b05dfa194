/*
 * Base for loaders: assigning LoadStatus stores the message and raises OnLoadStatusChanged with it
 * when a handler is attached, so subscribers see each step in order. Subclasses implement Load.
 */
using Sitecore.Data.Items;
using Sitecore.Ooyala.Manager.Enums;

namespace Sitecore.Ooyala.Manager.AccountManagers
{
  public abstract class LoadManager : ContentManager
  {
    private string loadStatus = string.Empty;
    public delegate void LoadStatusChangedHandler(string message);

    public event LoadStatusChangedHandler OnLoadStatusChanged;

    public string LoadStatus
    {
      get{
        return loadStatus;
      }
      set{
        loadStatus = value;
        if (OnLoadStatusChanged!= null){
          OnLoadStatusChanged(value);
        }
      }
    }

    public abstract LoadContentStatus Load();
  }
}
