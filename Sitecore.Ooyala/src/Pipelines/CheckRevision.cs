/*
 * Save pipeline step that asks before overwriting items whose stored revision differs from the
 * revision posted with the save. On the first pass it compares revisions and, at the first
 * mismatch, shows a confirm dialog and waits for the answer. On the postback it aborts the save
 * for 'no' and otherwise lets it continue.
 */
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Pipelines.Save;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Ooyala.Pipelines
{
  using System;

	public class CheckRevision
	{
		public void Process(SaveArgs args)
		{
			Assert.ArgumentNotNull(args, "args");
			if (args.IsPostBack)
			{
				if (args.Result == "no")
				{
					args.AbortPipeline();
				}

				// Cleared so the processors after this one see a normal, non-postback save.
				args.IsPostBack = false;
			}
			else
			{
				if (args.Items != null)
				{
				  foreach (var saveItem in args.Items)
				  {
				    if (!string.IsNullOrEmpty(saveItem.Revision))
				    {
				      var item = Client.ContentDatabase.GetItem(saveItem.ID, saveItem.Language, saveItem.Version);

				      if (item != null)
				      {
				        // Items from the Ooyala label, player, video and channel templates are
				        // skipped, so saving them never brings up the overwrite prompt.
				        if ( item.TemplateID == Templates.Label.TemplateID ||
				            item.TemplateID == Templates.Player.TemplateID ||
				            item.TemplateID == Templates.Video.TemplateID)
				        {
				          continue;
				        }
				        if (item.TemplateID == Templates.Channel.TemplateID)
				        {
				          continue;
				        }  

				        // Hyphens are removed and case is ignored, so the same GUID with or
				        // without hyphens counts as equal; a posted '#!#Ignore revision#!#' marker
				        // also skips the prompt.
				        var itemRevision = item[FieldIDs.Revision].Replace("-", string.Empty);
				        var postedRevision = saveItem.Revision.Replace("-", string.Empty);
				        if (string.Compare(itemRevision, postedRevision, StringComparison.InvariantCultureIgnoreCase) != 0 &&
				            string.Compare("#!#Ignore revision#!#", postedRevision, StringComparison.InvariantCultureIgnoreCase) != 0)
				        {
				          SheerResponse.Confirm("One or more items have been changed.\n\nDo you want to overwrite these changes?");
				          args.WaitForPostBack();
				          // One prompt covers all items, so the loop stops at the first mismatch.
				          break;
				        }
				      }
				    }
				  }
				}
			}
		}
	}
}
