/*
 * TextWriter that collects written text as a query string and returns it appended to a base URL.
 */
using System.IO;
using System.Text;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public class UrlWriter : TextWriter
  {
    private Encoding m_encoding;

    protected StringBuilder m_builder;

    public UrlWriter(string baseUrl)
    {
      BaseUrl = baseUrl;
    }

    protected bool UrlAddedToBuilder { get; set; }
    public string BaseUrl { get; private set; }

    public override Encoding Encoding
    {
      get
      {
        if (m_encoding == null)
        {
          // UTF-16 little-endian without a byte order mark; it is only reported through Encoding,
          // since the text stays in a StringBuilder.
          m_encoding = new UnicodeEncoding(false, false);
        }
        return m_encoding;
      }
    }

    protected virtual StringBuilder Builder
    {
      get
      {
        if (m_builder == null)
        {
          m_builder = new StringBuilder();
        }
        return m_builder;
      }
    }

    /// <summary>
    /// Only Write(string) appends to the buffer, and QueryStringSerializer writes its whole query
    /// through this overload.
    /// </summary>
    public override void Write(string value)
    {
      Builder.Append(value);
    }

    public override string ToString()
    {
      StringBuilder builder = new StringBuilder();

      builder.Append(BaseUrl);

      // "?" is added only when something was written, so with no parameters ToString returns
      // BaseUrl alone.
      if (Builder.Length > 0)
      {
        builder.Append("?");
      }

      builder.Append(Builder);

      return builder.ToString();
    }
  }
}
