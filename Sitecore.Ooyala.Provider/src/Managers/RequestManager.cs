/*
 * Builds, signs and sends one HTTP request to the video API, and returns the reply body as a
 * string. Callers set Account, BaseUrl, Function, Method and Parameters, plus an optional Body or
 * BodyStream, then call GetResponse. GetResponse adds api_key and expires, appends the sorted
 * query parameters and a SHA-256 signature, writes any body and reads the reply.
 */
using System;
using System.Net;
using System.IO;
using System.Collections.Generic;
using System.Web;
using System.Security.Cryptography;
using System.Text;
using Sitecore.Ooyala.Provider.Logic;

namespace Sitecore.Ooyala.Provider.Managers
{
  class RequestManager
  {
    private static readonly DateTime EpochDatetime = new DateTime(1970, 1, 1);

    // 2.5 hours to expire
    private const int SecondsToExpires = 9000;

    public enum MethodType { GET, POST, DELETE, PUT, PATCH };
    public MethodType Method { get; set; }
    public SortedDictionary<string, string> Parameters { get; set; }
    public Account Account { get; set; }
    public string BaseUrl { get; set; }
    public string Function { get; set; }
    public string Body { get; set; }
    public Stream BodyStream { get; set; }

    public string GetResponse()
    {
      // Parameters must be non-null. These entries are added only when absent, so a reused
      // instance keeps its first expiry.
      if (!Parameters.ContainsKey("api_key"))
      {
        Parameters.Add("api_key", Account.APIKey);
      }
      if (!Parameters.ContainsKey("expires"))
      {
        Parameters.Add("expires", GetExpires().ToString());
      }

      StringBuilder requestUrlBuilder = new StringBuilder(BaseUrl);
      requestUrlBuilder.Append(Function);
      requestUrlBuilder.Append('?');
      // SortedDictionary yields its keys in sorted order, and GenerateSignature walks them in the
      // same order. Values are URL-encoded here but hashed raw.
      foreach (var param in Parameters)
      {
        requestUrlBuilder.Append(HttpUtility.UrlEncode(param.Key));
        requestUrlBuilder.Append('=');
        requestUrlBuilder.Append(HttpUtility.UrlEncode(param.Value));
        requestUrlBuilder.Append('&');
      }
      // The signature goes last and is not itself one of the signed parameters.
      requestUrlBuilder.Append("signature=");
      requestUrlBuilder.Append(GenerateSignature());

      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUrlBuilder.ToString());
      request.ContentType = "application/x-www-form-urlencoded";
      request.Method = Method.ToString();

      if (Body != null)
      {
        StreamWriter requestWriter = new StreamWriter(request.GetRequestStream());
        requestWriter.Write(Body);
        requestWriter.Close();
      }
      if (BodyStream != null)
      {
        // The stream is read into memory and sent as base64 text, so 3 bytes become 4 characters.
        // ContentLength is the character count, which equals the byte count because base64 is
        // ASCII. The signature hashes Body only, not this content.
        byte[] data = new byte[BodyStream.Length];
        BodyStream.Read(data, 0, data.Length);
        var encodedString = Convert.ToBase64String(data); //base64 encode file
        request.ContentLength = encodedString.Length;
        var requestWriter = new StreamWriter(request.GetRequestStream());
        requestWriter.Write(encodedString);
        BodyStream.Close();
        requestWriter.Close();
      }

      string responseBody;
      StreamReader reader;
      try
      {
        // HttpWebRequest throws WebException for error statuses, and that exception reaches the
        // caller.
        reader = new StreamReader(request.GetResponse().GetResponseStream());
        responseBody = reader.ReadToEnd();
        reader.Close();
      }
      catch (WebException ex)
      {
        throw ex;
      }

      return responseBody;
    }

    /// <summary>
    /// Generate signature
    /// </summary>
    /// <returns>Specific string which will be added to the request</returns>
    private string GenerateSignature()
    {
      // The signed text is the secret, the verb, the path, each key=value in sorted order with no
      // separators, and then the body. For example, secret "s", GET, "/v2/players" and {api_key=k,
      // expires=9} give "sGET/v2/playersapi_key=kexpires=9".
      StringBuilder str = new StringBuilder(Account.APISecret);
      str.Append(Method.ToString());
      str.Append(Function);
      foreach (var param in Parameters)
      {
        str.AppendFormat("{0}={1}", param.Key, param.Value);
      }
      if (!string.IsNullOrEmpty(Body))
      {
        str.Append(Body);
      }

      var hashString = new SHA256Managed();
      // UTF-8 encoding matches the encoding the body is sent in.
      var hash = hashString.ComputeHash(Encoding.UTF8.GetBytes(str.ToString()));
      string base64 = Convert.ToBase64String(hash);
      // A 32-byte SHA-256 hash is 44 base64 characters ending in one '='. Trimming the padding
      // leaves 43, so the Substring keeps the whole digest.
      int idx = base64.Length - 1;
      for (; base64[idx] == '='; --idx) ;
      base64 = base64.Substring(0, idx + 1);
      return HttpUtility.UrlEncode(base64.Substring(0, 43));
    }

    private int GetExpires()
    {
      // Seconds since 1970 UTC plus 9000: a current time of 1,000,000,000 gives 1,000,009,000.
      return (int)(DateTime.UtcNow - EpochDatetime).TotalSeconds + SecondsToExpires;
    }


  }
}
