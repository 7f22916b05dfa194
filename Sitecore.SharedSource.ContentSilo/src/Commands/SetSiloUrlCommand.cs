/*
 * Adds a content editor command that, for one selected silo item, starts the "uiSetSiloUrl" client
 * pipeline. Execute checks the selection and hands the item to LaunchSiloUrlSetter, which packs
 * the item's database, ID, language and version into parameters for that pipeline. Any other
 * selection does nothing.
 */
using System.Collections.Specialized;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Shell.Framework.Commands;
using Sitecore.SharedSource.ContentSilo.Managers;
using Sitecore.Web;

namespace Sitecore.SharedSource.ContentSilo.Commands
{
    public class SetSiloUrlCommand : Command
    {
        public override void Execute(CommandContext context)
        {
            // An empty selection, several selected items or a non-silo item ends the command
            // without feedback.
            Assert.ArgumentNotNull(context, nameof(context));

            // Ensure that we only allow content silo pages.
            if (context.Items.Length == 1 && context.Items[0] != null && SiloManager.IsSiloItem(context.Items[0]))
            {
                // Invoke the set url 
                this.LaunchSiloUrlSetter(context.Items[0]);
            }
        }

        protected virtual void LaunchSiloUrlSetter(Item item)
        {
            Assert.ArgumentNotNull(item, nameof(item));

            // The pipeline gets only these strings, not the Item, so together they identify the
            // exact item version to act on.
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("database", item.Database.Name);
            parameters.Add("id", item.ID.ToString());
            parameters.Add("language", item.Language.ToString());
            parameters.Add("version", item.Version.ToString());

            Context.ClientPage.Start("uiSetSiloUrl", parameters);
        }
    }
}
