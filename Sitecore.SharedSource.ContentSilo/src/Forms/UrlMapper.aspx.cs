/*
 * Admin page whose run button re-registers default silo URLs for every silo item below the entered
 * start path in the named database.
 */
using System;
using System.Web.UI;
using Sitecore.SharedSource.ContentSilo.Managers;

namespace Sitecore.SharedSource.ContentSilo.Forms
{
  public partial class UrlMapper : Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      var i = IsPostBack;
    }

    protected void RunButton_Click(object sender, EventArgs args)
    {
      SiloManager.ProcessUrls(StartPath.Text, DatabaseName.Text);
    }
  }
}
