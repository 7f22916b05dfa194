/*
 * Renders the control's Value as a checkbox that is always disabled, so the field shows but cannot
 * be edited.
 */
using System;
using Sitecore.Web.UI.HtmlControls;

namespace Sitecore.Ooyala.FieldTypes
{
    public class ReadOnlyCheckBox : Control
    {

        protected override void OnLoad(EventArgs e)
        {
            Disabled = true;
            if( !Sitecore.Context.ClientPage.IsEvent)
            {
                Checkbox checkbox = new Checkbox();

                Controls.Add(checkbox);

                // The child is built only on the initial render, and its ID is derived from this
                // control's ID.
                checkbox.ID = GetID("1001");
                checkbox.Background = "Transparent";
                checkbox.Disabled = this.Disabled;
                checkbox.Value = this.Value;
            }
            base.OnLoad(e);
        }
    }
}
