/*
 * Sends RPC calls over HTTP and turns the JSON replies into response objects. Posts go through
 * DoPostForJsonString, which serializes the RpcPostData and builds a multipart form body from a
 * JSON part, an optional file part and a footer, then sends it. The DoPost overloads deserialize
 * the reply text into response objects. Reads go through DoGet and DoGetList, which put the
 * parameters into the query string of a GET request. The encoding chosen at construction encodes
 * the text of every form part.
 */
namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  using System;
  using System.IO;
  using System.Linq;
  using System.Net;
  using System.Text;
  using Newtonsoft.Json;
  using Sitecore.Configuration;
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Sitecore.Video.Brightcove.Communication.Outbound.Output;

  public class RequestHelper
  {
    #region Constructors

    /// <summary>
    /// UTF-8 is the default encoding for the form text.
    /// </summary>
    public RequestHelper()
    {
      this.Encoding = Encoding.UTF8;
    }

    public RequestHelper(Encoding encoding)
    {
      this.Encoding = encoding;
    }

    #endregion

    #region Public Properties

    protected Encoding Encoding { get; private set; }

    public virtual string UserAgent
    {
      get { return "BCAPI SDK Write Request"; }
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// The first form part is a dash line with the boundary, a form-data header named json, a blank
    /// line, then the JSON text followed by CRLF.
    /// </summary>
    protected virtual byte[] GetJsonPart(string json, string boundary)
    {
      string head = "-------------------------------" + boundary + "\r\n" + "Content-Disposition: form-data; name=\"json\"" + "\r\n\r\n" + json + "\r\n";
      return Encoding.GetBytes(head);
    }

    /// <summary>
    /// The header names the field file and carries the given file name with an octet-stream type.
    /// The raw file bytes are appended after it without any encoding.
    /// </summary>
    protected virtual byte[] GetFilePart(string fileName, byte[] fileBytes, string boundary)
    {
      string head = "-------------------------------" + boundary + "\r\n" + "Content-Disposition: form-data; name=\"file\"; filename=\"" + fileName + "\";" + "\r\n" + "Content-Type: application/octet-stream" + "\r\n\r\n";
      var headBytes = Encoding.GetBytes(head);

      return headBytes.Concat(fileBytes).ToArray();
    }

    /// <summary>
    /// The leading CRLF ends the content of the last part. The boundary line followed by -- marks
    /// the end of the body.
    /// </summary>
    protected virtual byte[] GetFooter(string boundary, Encoding encoding)
    {
      string footer = "\r\n-------------------------------" + boundary + "--\r\n";

      return encoding.GetBytes(footer);
    }

    /// <summary>
    /// Joins the json part, the file part and the footer in that order. The file part is added only
    /// when both a file name and bytes are given; otherwise it is empty and the body is just the
    /// json part and the footer.
    /// </summary>
    protected virtual byte[] GetFormData(string json, string fileName, byte[] fileBytes, string boundary)
    {
      byte[] jsonPart = GetJsonPart(json, boundary);

      byte[] filePart = new byte[0];

      if (!string.IsNullOrEmpty(fileName) && fileBytes != null)
      {
        filePart = GetFilePart(fileName, fileBytes, boundary);
      }

      byte[] footer = GetFooter(boundary, this.Encoding);

      return jsonPart.Concat(filePart).Concat(footer).ToArray();
    }

    protected virtual byte[] GetFormData(string json, string boundary)
    {
      return this.GetFormData(json, null, null, boundary);
    }
     
    /// <summary>
    /// Serializes rpcData, posts it as multipart form data to url and returns the reply text.
    /// </summary>
    protected virtual string DoPostForJsonString(string url, RpcPostData rpcData, string fileName, byte[] fileBytes)
    {
      // Generate the form type post
      string boundary = DateTime.Now.Ticks.ToString().Substring(0, 14);

      // Default Json.NET settings are used, so the attributes on each parameter class decide which
      // fields are left out.
      string json = JsonConvert.SerializeObject(rpcData);

      var formData = this.GetFormData(json, fileName, fileBytes, boundary);

      // boundary is the first 14 digits of the current tick count. The dashes declared here, plus
      // the two delimiter dashes, must equal the dash prefix used in GetJsonPart, GetFilePart and
      // GetFooter, or the parts cannot be located.
      string contentType = string.Format("multipart/form-data; boundary=-----------------------------{0}", boundary);

      // Now send the post
      var request = (HttpWebRequest)WebRequest.Create(url);

      request.Method = "POST";
      // The timeout is in milliseconds and comes from the Brightcove.Api.Request.PostForm.Timeout
      // setting, falling back to 10000 (10 s).
      request.Timeout = Settings.GetIntSetting("Brightcove.Api.Request.PostForm.Timeout", 10000);
      request.ContentType = contentType;
      request.UserAgent = this.UserAgent;
      // A new container is made for each request, so cookies do not carry over between calls.
      request.CookieContainer = new CookieContainer();
      // This is the exact length of the body, which is built fully in memory before it is written.
      request.ContentLength = formData.Length;

      using (Stream requestStream = request.GetRequestStream())
      {
        requestStream.Write(formData, 0, formData.Length);
        requestStream.Close();
      }

      // HttpWebRequest throws a WebException for HTTP error statuses, so such replies never reach
      // the JSON parsing.
      var response = request.GetResponse() as HttpWebResponse;

      var reader = new StreamReader(response.GetResponseStream());
      string result = reader.ReadToEnd();
      response.Close();

      // Workaround for a null error object in the API response
      result = result.Replace(@"""error"": null", @"""error"": { ""name"" : null, ""message"" : null, ""code"" : null }");

      // After the rewrite, a reply with a null error still has a non-null Error whose Message is
      // null; the pipeline steps treat this as success. The match needs exactly one space after
      // the colon.
      return result;
    }

    #endregion
    
    #region Public Methods

    /// <summary>
    /// Deserializes the reply into a typed result. fileName and fileBytes are passed on to the form
    /// body, where the file part is added only when both are present.
    /// </summary>
    public virtual RpcPostResponse<T> DoPost<T>(string url, RpcPostData rpcData, string fileName, byte[] fileBytes)
    {
      // Now send the post
      var jsonResult = DoPostForJsonString(url, rpcData, fileName, fileBytes);

      return JsonConvert.DeserializeObject<RpcPostResponse<T>>(jsonResult);
    }

    public virtual RpcPostResponse<T> DoPost<T>(string url, RpcPostData rpcData)
    {
      // Now send the post
      var jsonResult = DoPostForJsonString(url, rpcData, null, null);

      return JsonConvert.DeserializeObject<RpcPostResponse<T>>(jsonResult);
    }

    /// <summary>
    /// Untyped variant for calls whose result is not read, such as the delete steps.
    /// </summary>
    public virtual RpcPostResponse DoPost(string url, RpcPostData rpcData)
    {
      // Now send the post
      var jsonResult = DoPostForJsonString(url, rpcData, null, null);

      return JsonConvert.DeserializeObject<RpcPostResponse>(jsonResult);
    }

    /// <summary>
    /// Appends rpcData.Parameters to url as a query string through QueryStringSerializer, sends a
    /// GET and deserializes a list response. Unlike posts, this uses no configured timeout and does
    /// not rewrite a null error.
    /// </summary>
    public virtual RpcGetListResponse<T> DoGetList<T>(string url, RpcGetData rpcData)
    {
      Assert.ArgumentNotNullOrEmpty(url, "url");
      Assert.ArgumentNotNull(rpcData, "rpcData");

      // Serialize url, qs parameters
      var urlWriter = new UrlWriter(url);

      var qsSerializer = new QueryStringSerializer();
      qsSerializer.Serialize(urlWriter, rpcData.Parameters);

      string fullUrl = urlWriter.ToString();

      var request = (HttpWebRequest)WebRequest.Create(fullUrl);

      request.Method = "GET";
      request.UserAgent = UserAgent;
      request.CookieContainer = new CookieContainer();
      
      var response = request.GetResponse() as HttpWebResponse;

      var reader = new StreamReader(response.GetResponseStream());
      string result = reader.ReadToEnd();
      response.Close();

      return JsonConvert.DeserializeObject<RpcGetListResponse<T>>(result);
    }

    /// <summary>
    /// Uses the same GET flow as DoGetList but deserializes the reply directly into T.
    /// </summary>
    public virtual T DoGet<T>(string url, RpcGetData rpcData)
    {
      Assert.ArgumentNotNullOrEmpty(url, "url");
      Assert.ArgumentNotNull(rpcData, "rpcData");

      // Serialize url, qs parameters
      var urlWriter = new UrlWriter(url);

      var qsSerializer = new QueryStringSerializer();
      qsSerializer.Serialize(urlWriter, rpcData.Parameters);

      string fullUrl = urlWriter.ToString();

      var request = (HttpWebRequest)WebRequest.Create(fullUrl);

      request.Method = "GET";
      request.UserAgent = UserAgent;
      request.CookieContainer = new CookieContainer();

      var response = request.GetResponse() as HttpWebResponse;

      var reader = new StreamReader(response.GetResponseStream());
      string result = reader.ReadToEnd();
      response.Close();

      return JsonConvert.DeserializeObject<T>(result);
    }

    #endregion
  }
}
