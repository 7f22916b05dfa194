/*
 * Content editor render step with two jobs. For container items, it makes sure the container
 * template's standard values name a ribbon. For silo items, it adds a collapsible "Silo Info"
 * section showing the stored URL and whether it was set by hand, with links that invoke the
 * set-URL and reset-URL commands.
 */
using System;
using System.Web;
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Shell.Applications.ContentEditor.Pipelines.RenderContentEditor;
using Sitecore.Text;
using Sitecore.Web.UI.HtmlControls;
using Sitecore.Web.UI.Sheer;
using Sitecore.Shell;
using Sitecore.SharedSource.ContentSilo.Managers;

namespace Sitecore.SharedSource.ContentSilo.Pipelines.RenderContentEditor
{
  public class ShowSiloInfo
  {
    #region Public methods
    public void Process(RenderContentEditorArgs args)
    {
      Item item = args.Item;

      if((item != null) && item.IsSiloHostItem())
      {
        SetRibbon(item);
      }

      if ((item != null) && item.IsSiloItem())
      {
        // The section body is rendered only when expanded, unless the user option to render
        // collapsed sections is on.
        bool open = !IsSectionCollapsed || UserOptions.ContentEditor.RenderCollapsedSections;
        args.EditorFormatter.RenderSectionBegin(args.Parent, "SiloInfo", SECTION_NAME, "Silo Item Info", "BusinessV2/32x32/data_copy.png", IsSectionCollapsed, UserOptions.ContentEditor.RenderCollapsedSections);

        if (open)
        {
          RenderSiloInfo(args, item);
        }

        args.EditorFormatter.RenderSectionEnd(args.Parent, open, true);
      }
    }
    #endregion

    #region Private methods
    private static void RenderSiloInfo(RenderContentEditorArgs args, Item siloItem)
    {
      var customData = false;
      var sb = new System.Text.StringBuilder();
      sb.Append("<table cellpadding=\"4\" cellspacing=\"0\" border=\"0\" width=\"100%\">");
      sb.Append("<col style=\"white-space:nowrap\" align=\"right\" valign=\"top\" />");
      sb.Append("<col style=\"white-space:nowrap\" valign=\"top\" />");
      sb.Append("<tr><td width=\"75px\">Silo Url:</td><td>");
      // This overload shows an empty URL when none is registered. It also sets customData, which
      // the next row prints as True or False.
      sb.AppendFormat("<a onclick=\"javascript:return scForm.invoke('silo:SetUrl')\" href=\"#\">{0} [Click here to change]</a>", siloItem.GetSiloUrl(ref customData));
      sb.Append("</td></tr>");
      sb.Append("<tr><td width=\"75px\">Manually set:</td><td>");
      sb.AppendFormat("<a onclick=\"javascript:return scForm.invoke('silo:ResetUrl')\" href=\"#\">{0} [Click here to reset to default]</a>", customData);
      sb.Append("</td></tr>");
      sb.Append("</table>");
      
      args.EditorFormatter.AddLiteralControl(args.Parent, sb.ToString());
    }

    private static void SetRibbon(Item siloHostItem)
    {
        var standardValues = siloHostItem.Template.StandardValues;
        // Writes only when the ribbon field is empty, so later renders leave an existing value
        // alone.
        if (standardValues != null && String.IsNullOrEmpty(standardValues.Fields["__Ribbon"].Value))
        {
            // Runs with security disabled so the editing user's rights do not block the template
            // write.
            using (new Sitecore.SecurityModel.SecurityDisabler())
            {
                standardValues.Editing.BeginEdit();
                standardValues.Fields["__Ribbon"].Value = "{4EF90B7B-19B1-4118-8693-37A193B8E986}";
                standardValues.Editing.AcceptChanges();
                standardValues.Editing.EndEdit();
            }
        }
    }

    private static bool IsSectionCollapsed
    {
      get
      {
        var urlString = new UrlString(Registry.GetString("/Current_User/Content Editor/Sections/Collapsed"));
        var v = urlString[SECTION_NAME];

        // The user registry stores collapsed states as a query string keyed by section name. No
        // value or "1" counts as collapsed, so the section starts out collapsed.
        return string.IsNullOrEmpty(v) || v == "1";
      }
    }
    #endregion

    #region Private members
    private static readonly string SECTION_NAME = "Silo Info";
    #endregion
  }
}
