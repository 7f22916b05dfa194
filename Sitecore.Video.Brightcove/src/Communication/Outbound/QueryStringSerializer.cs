/*
 * Turns an object into a URL query string by reflection. Each public property carrying
 * QueryStringValueAttribute becomes name=value, with the value URL-encoded. The pairs are joined
 * with "&" and written to the given TextWriter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public class QueryStringSerializer
  {
    public virtual void Serialize(TextWriter writer, object obj)
    {
      List<string> strings = new List<string>();

      // GetMembers returns public members only, so a non-public property is skipped even if it has
      // the attribute.
      MemberInfo[] members = obj.GetType().GetMembers();

      foreach (MemberInfo memberInfo in members)
      {
        object[] attributes = memberInfo.GetCustomAttributes(typeof(QueryStringValueAttribute), true);

        if (attributes.Length > 0)
        {
          // Only the first matching attribute supplies the key.
          QueryStringValueAttribute attribute = (QueryStringValueAttribute)attributes[0];

          if (memberInfo.MemberType == MemberTypes.Property)
          {
            PropertyInfo property = memberInfo as PropertyInfo;

            if (property != null)
            {
              object value = property.GetValue(obj, null);

              // Only nulls are skipped; value types are always written, e.g. false as "False".
              if (value != null)
              {
                string stringValue = ConvertObjectToString(value);

                string formedString = string.Format("{0}={1}", attribute.Name, HttpUtility.UrlEncode(stringValue));

                strings.Add(formedString);
              }
            }
          }

        }
      }

      // When there are no pairs, nothing is written, so UrlWriter adds no "?".
      if (strings.Count > 0)
      {
        string queryString = string.Join("&", strings.ToArray());

        writer.Write(queryString);
      }
    }

    protected virtual string ConvertObjectToString(object obj)
    {
      string value = null;

      // Strings are IEnumerable of char, so they are excluded here to avoid being split into
      // characters.
      if (!(obj is String) && obj is IEnumerable)
      {
        IEnumerable enumerableValue = (IEnumerable)obj;

        List<string> stringList = new List<string>();

        foreach (object item in enumerableValue)
        {
          stringList.Add(item.ToString());
        }

        // For example, a list of id and name becomes "id,name", which UrlEncode turns into
        // "id%2cname"; an empty list yields an empty value.
        value = string.Join(",", stringList.ToArray());
      }
      else
      {
        value = obj.ToString();
      }
      
      return value;
    }
  }
}
