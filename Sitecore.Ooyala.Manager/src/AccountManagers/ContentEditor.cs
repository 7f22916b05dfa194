/*
 * Contract for editors that create, edit and delete account content from Sitecore items.
 */
using Sitecore.Data.Items;

namespace Sitecore.Ooyala.Manager.AccountManagers
{
  public abstract class ContentEditor : ContentManager
  { 
    public abstract string Create(Item item);

    public abstract bool Edit(Item item);

    public abstract bool Delete(Item item);
  }
}
