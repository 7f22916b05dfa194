// Stand-in for the host's Sheer form (the code beside of an XML control): its load, and the properties
// that it keeps on the server between the requests of the client page.
using System;
using System.Web.UI;

namespace Sitecore.Web.UI.Sheer
{
    public class BaseForm
    {
        protected StateBag ServerProperties
        {
            get { return Context.ClientPage.ServerProperties; }
        }

        protected virtual void OnLoad(EventArgs e)
        {
        }
    }
}
