/*
 * For one selected silo item, replaces its registered URL, manual or not, with the composed
 * default and shows the new URL in an alert.
 */
using Sitecore.Diagnostics;
using Sitecore.Shell.Framework.Commands;
using Sitecore.SharedSource.ContentSilo.Managers;
using Sitecore.StringExtensions;

namespace Sitecore.SharedSource.ContentSilo.Commands
{
  public class ResetSiloUrlCommand : Command
  {
    #region Public methods
    public override void Execute(CommandContext context)
    {
      Assert.ArgumentNotNull(context, "context");

      if ((context.Items.Length == 1) && (context.Items[0] != null) && context.Items[0].IsSiloItem())
      {
        // RegisterUrl deletes the old entry before adding, so the manual flag ends up False.
        var newUrl = context.Items[0].RegisterUrl();
        Context.ClientPage.ClientResponse.Alert("Silo URL Registered: {0}".FormatWith(newUrl));
      }
    }
    #endregion
  }
}
