/*
 * Json.NET converter for string-to-string dictionaries. It writes each pair as a property of one
 * JSON object and reads objects back by populating a new dictionary.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Sitecore.Video.Brightcove.Json
{
  public class DictionaryConverter : JsonConverter
  {
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      if (value is Dictionary<string, string>)
      {
        var dictionary = (Dictionary<string, string>)value;

        writer.WriteStartObject();
        foreach (var item in dictionary)
        {
          writer.WritePropertyName(item.Key);
          writer.WriteValue(item.Value);
        }
        writer.WriteEndObject();

        return;
      }

      // Any other value, including null, is written as JSON null.
      writer.WriteNull();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      Dictionary<string, string> dictionary = null;

      // A dictionary sitting directly on the root object (depth 1) is skipped entirely and read as
      // null. Only more deeply nested ones are populated.
      if (reader.Depth == 1)
      {
        reader.Skip();
        return null;
      }

      if (typeof(Dictionary<string, string>) == objectType)
      {
        dictionary = new Dictionary<string, string>();
        serializer.Populate(reader, dictionary);
      }

      return dictionary;
    }

    public override bool CanConvert(Type objectType)
    {
      return typeof(Dictionary<string, string>).IsAssignableFrom(objectType);
    }
  }
}
