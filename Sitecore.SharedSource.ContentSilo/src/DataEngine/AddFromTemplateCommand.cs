/*
 * Replaces the data engine's add-from-template command so that a silo item created directly inside
 * a supported container goes into a nested folder path derived from its new ID instead. All other
 * creations fall through to the base behavior. When an item is redirected during a UI event, a
 * client timer tells the editor to load the new item.
 */
using Sitecore.Data.Items;
using Sitecore.Reflection;
using Sitecore.SharedSource.ContentSilo.Managers;

namespace Sitecore.SharedSource.ContentSilo.DataEngine
{
    public class AddFromTemplateCommand : Sitecore.Data.Engines.DataCommands.AddFromTemplateCommand
    {
        protected override Sitecore.Data.Engines.DataCommands.AddFromTemplateCommand CreateInstance()
        {
            // Returning this subclass keeps the redirect in effect for instances the engine
            // creates from this one.
            return new AddFromTemplateCommand();
        }

        protected override Item DoExecute()
        {
            if (SiloManager.ContainerSupported(Destination.TemplateID, Database) && SiloManager.IsSiloItem(TemplateId, Database))
            {
                Item newDestination = SiloManager.GetNewDestination(NewId, Destination);

                if (newDestination != null && !newDestination.Uri.Equals(Destination.Uri))
                {
                    Item newItem = Nexus.DataApi.AddFromTemplate(TemplateId, newDestination, ItemName, NewId);
                    if (!Sitecore.Context.IsBackgroundThread && Sitecore.Context.ClientPage.IsEvent)
                    {
                        Sitecore.Context.ClientPage.ClientResponse.Timer("item:load( id=" + newItem.ID.ToString() + ",version=" + newItem.Version + ",language=" + newItem.Language + ")", 2);
                    }

                    return newItem;
                }
            }
            return base.DoExecute();
        }
    }
}
