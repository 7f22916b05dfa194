/*
 * Code-behind for a page that shows an Ooyala account item's API key and secret fields and a Load
 * Content button. Page_Load first cancels analytics tracking for the current page. It then sets
 * the captions in the current Ooyala language and reads the account item from the master database
 * by the "id" query value. On the first request only, it copies the item's ID and credentials into
 * hidden inputs.
 */
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Globalization;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Sitecore.Ooyala.EditorTabs
{
  /// <summary>
  /// Implementing IRequiresSessionState gives this page read-write access to session state on its
  /// requests.
  /// </summary>
  public class ContentLoader : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
  {
    private Item accountItem = null;

    protected HtmlForm form1;
    protected HtmlInputHidden dAccountItemId;
    protected HtmlInputHidden tbApiKeyHiden;
    protected HtmlInputHidden tbApiSecretHiden;
    protected HtmlGenericControl API_Key;
    protected HtmlGenericControl API_Secret;
    protected HtmlInputButton ContentLoaderButton;

    protected void Page_Load(object sender, EventArgs e)
    {
      if (Settings.Analytics.Enabled)
      {
        Sitecore.Analytics.Tracker.CurrentPage.Cancel();
      }
     
      InitTranslate();
      InitCurrentItem();

      // Postbacks skip this block, so the hidden inputs keep the values posted back instead of
      // being reset from the item.
      if (!IsPostBack)
      {
        string currApiKey = accountItem[Templates.Account.ApiKey];
        string currApiSecret = accountItem[Templates.Account.ApiSecret];

        this.dAccountItemId.Value = accountItem.ID.Guid.ToString();
        this.tbApiKeyHiden.Value = currApiKey;
        this.tbApiSecretHiden.Value = currApiSecret;
      }
    }

    private void InitTranslate()
    {
      Language currLanguage = Sitecore.Ooyala.Globalization.GetCurrentLanguage();

      this.API_Key.InnerText = Translate.TextByLanguage("API Key:", currLanguage);
      this.API_Secret.InnerText = Translate.TextByLanguage("API Secret:", currLanguage);

      this.ContentLoaderButton.Value = Translate.TextByLanguage("Load Content", currLanguage);
    }

    private void InitCurrentItem()
    {
      string strID = Request.QueryString["id"];
      this.accountItem = (!string.IsNullOrEmpty(strID))
                            ? Database.GetDatabase("master").GetItem(new ID(Request.QueryString["id"]))
                            : null;
    }
  }
}
