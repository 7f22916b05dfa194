// Stand-in for the host's dialog form: its OK and Cancel buttons close the dialog.
using System;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Web.UI.Pages
{
    public class DialogForm : BaseForm
    {
        protected virtual void OnOK(object sender, EventArgs args)
        {
            SheerResponse.CloseWindow();
        }

        protected virtual void OnCancel(object sender, EventArgs args)
        {
            SheerResponse.CloseWindow();
        }
    }
}
