/*
 * Json.NET converter between DateTime values and epoch numbers. Writing emits seconds since 1970
 * as a string, and reading treats the token as milliseconds since 1970.
 */
using System;
using Newtonsoft.Json;

namespace Sitecore.Video.Brightcove.Json
{
  public class BrightcoveDateConverter : JsonConverter
  {
    protected virtual string ToUnixTime(DateTime value)
    {
      // The epoch is converted to local time before subtracting. TotalSeconds may carry a fraction
      // and is formatted with the invariant culture.
      var unixTimeStamp = value - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
      return unixTimeStamp.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    protected virtual DateTime DateFromUnix(string value)
    {
      var milliseconds = double.Parse(value);
      // Example: "1500000000000" becomes 1500000000 seconds, added to the 1970 epoch with an
      // unspecified DateTimeKind.
      var seconds = milliseconds / 1000;
      return new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(seconds);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      if (value != null && value is DateTime?)
      {
				var stVal = this.ToUnixTime(((DateTime?)value).GetValueOrDefault());
        writer.WriteValue(stVal);

        return;
      }
      
      writer.WriteNull();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      var nullValue = reader.Value;
      if (nullValue == null)
      {
        return null;
      }

      var value = DateTime.MinValue;
      // Only a DateTime? target is parsed. A plain DateTime target, which CanConvert also accepts,
      // gets DateTime.MinValue.
      if (typeof(DateTime?) == objectType)
      {
				value = this.DateFromUnix(nullValue.ToString());
      }

      return value;
    }

    public override bool CanConvert(Type objectType)
    {
			return typeof(DateTime?).IsAssignableFrom(objectType);
    }
  }
}
