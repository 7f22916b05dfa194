/*
 * A read-only content-editor field that stores its value on the base control and, on the initial
 * load, shows it in a transparent, read-only Text child.
 */
using Sitecore.Shell.Applications.ContentEditor;
using Sitecore.Web.UI.HtmlControls;
using System;

namespace Sitecore.Ooyala.FieldTypes
{
  public class ReadOnlyText : Control, IContentField
  {

    #region IContentField Members

    public string GetValue()
    {
      return base.Value;
    }

    public void SetValue(string value)
    {
      base.Value = value;
    }

    #endregion IContentField Members

    protected override void OnLoad(EventArgs e)
    {
      if (!global::Sitecore.Context.ClientPage.IsEvent)
      {
        var text = new Sitecore.Shell.Applications.ContentEditor.Text();

        Controls.Add(text);
        text.ID = GetID("text");
        text.ReadOnly = true;
        text.Background = "Transparent";
        text.Disabled = base.Disabled;
        // The child copies Value only once, at initial load, so later SetValue calls don't change
        // the displayed text.
        text.Value = base.Value;
      }

      base.OnLoad(e);
    }
  }
}
