using System.Net;
using Sitecore.Ooyala.Provider.Managers;

namespace Sitecore.Ooyala.Provider.Logic
{
    public struct Account
    {
        readonly string apiKey;
        readonly string apiSecret;

        public Account(string apiKey, string apiSecret)
        {
            this.apiKey = apiKey;
            this.apiSecret = apiSecret;
        }

        #region Properties
        public string APIKey
        {
            get { return apiKey; }
        }
        public string APISecret
        {
            get { return apiSecret; }
        }
        #endregion

        public enum ValidStatus
        {
            ApiKeyWrong, ApiSecretWrong, Correct
        }

        /// <summary>
        /// Sends an unparameterised GET to /v2/assets and maps the WebException message to a
        /// status. Any other WebException (a broken connection, another HTTP error) gives
        /// ApiKeyWrong, and no exception at all gives Correct. Exceptions of other types are not
        /// caught and reach the caller.
        /// </summary>
        public ValidStatus CheckForValidation()
        {
            try
            {
                RequestManager request = new RequestManager
                {
                    Account = this,
                    BaseUrl = Settings.APIBaseUrl,
                    Function = "/v2/assets",
                    Method = RequestManager.MethodType.GET,
                    Parameters = new System.Collections.Generic.SortedDictionary<string, string>()
                };
                request.GetResponse();
            }
            catch (WebException e)
            {
                switch (e.Message)
                {
                    // The match is on the whole message string. 500 and 401 both mean a wrong key,
                    // and 400 means a wrong secret.
                    case "The remote server returned an error: (500) Internal Server Error.":
                    case "The remote server returned an error: (401) Unauthorized.":
                        return ValidStatus.ApiKeyWrong;
                    case "The remote server returned an error: (400) Bad Request.":
                        return ValidStatus.ApiSecretWrong;
                    default:
                        return ValidStatus.ApiKeyWrong;
                }
            }
                
            return ValidStatus.Correct;
        }
    }
}
