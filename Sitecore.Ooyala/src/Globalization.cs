/*
 * Picks the language for Ooyala screens by parsing the ISO code stored under
 * "CurrentLanguageForOoyala" in the client data store, falling back to "en" when no value is
 * stored.
 */
using System.Web;
using Sitecore.Configuration;
using Sitecore.Globalization;
using System.Web.Configuration;
using System.Web.SessionState;

namespace Sitecore.Ooyala
{
  public class Globalization
  {
    public static Language GetCurrentLanguage()
    {
      string currLanguageISOCode = (string)ClientContext.DataStore.GetValue("CurrentLanguageForOoyala");
      Language currLanguage = null;
      if (currLanguageISOCode != null)
      {
        currLanguage = Language.Parse(currLanguageISOCode);
      } else
      {
        currLanguage = Language.Parse("en");
      }
      return currLanguage;
    }
  }
}
