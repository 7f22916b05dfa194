/*
 * Holds the fields that media items share, and builds any subtype of itself from a JSON asset
 * token. Parse reads each property from a snake_case key, converting the timestamps, status and
 * duration. It turns a time_restrictions object into a TimeRestrictions value for range or
 * recurring schedules. Video and Channel reuse Parse through its generic parameter, which needs a
 * public parameterless constructor.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Sitecore.Ooyala.Provider.Logic.MediaObjects
{
  public class MediaObject
  {
    [Flags]
    public enum StatusType
    {
      uploading,
      processing,
      paused,
      live,
      failed
    }

    public string Name { get; set; }
    public string Description { get; set; }
    public string EmbedCode { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public string OriginalFileName { get; set; }
    public StatusType Status { get; set; }
    public int Duration { get; set; }
    public string PreviewImageUrl { get; set; }
    public string ExternalId { get; set; }
    public string ClosedCaptionsUrl { get; set; }
    public TimeRestrictions TimeRestrictions { get; set; }
    public string PlayerID { get; set; }
    public List<string> Labels { get; set; }

    /// <summary>
    /// A missing string key gives a null property, but a missing created_at, updated_at or duration
    /// throws, because DateTime.Parse and the int conversion reject null.
    /// </summary>
    public static T Parse<T>(JToken item) where T : MediaObject, new()
    {
      T mediaObj = new T();
      mediaObj.Name = (string)item["name"];
      mediaObj.Description = (string)item["description"];
      mediaObj.EmbedCode = (string)item["embed_code"];
      mediaObj.CreatedAt = DateTime.Parse((string)item["created_at"]);
      mediaObj.UpdatedAt = DateTime.Parse((string)item["updated_at"]);
      mediaObj.OriginalFileName = (string)item["original_file_name"];
      // This TryParse is case-sensitive, so a status that doesn't match a member name exactly
      // leaves stat at its default, uploading.
      StatusType stat;
      Enum.TryParse<StatusType>((string)item["status"], out stat);
      mediaObj.Status = stat;
      mediaObj.Duration = (int)item["duration"];
      mediaObj.PreviewImageUrl = (string)item["preview_image_url"];
      mediaObj.ExternalId = (string)item["external_id"];
      mediaObj.ClosedCaptionsUrl = (string)item["closed_captions_url"];
      // A JSON null or other scalar means no restrictions. An object is handled by its type field,
      // and any type other than range or recurring leaves TimeRestrictions null.
      if (item["time_restrictions"] is JValue)
      {
        mediaObj.TimeRestrictions = null;
      }
      else
      {
        var timeRestrictions = (JObject)item["time_restrictions"];
        TimeRestrictions restrictions = new TimeRestrictions();
        switch ((string)timeRestrictions["type"])
        {
          case ("range"):
            restrictions.Type = TimeRestrictions.RestrictionsType.range;
            // Both dates are optional, and an absent date stays DateTime.MinValue.
            if ((string)timeRestrictions["start_date"] != null)
            {
              restrictions.StartDate = DateTime.Parse((string)timeRestrictions["start_date"]);
            }
            if ((string)timeRestrictions["end_date"] != null)
            {
              restrictions.EndDate = DateTime.Parse((string)timeRestrictions["end_date"]);
            }
            mediaObj.TimeRestrictions = restrictions;
            break;

          case ("recurring"):
            restrictions.Type = TimeRestrictions.RestrictionsType.recurring;
            if ((string)timeRestrictions["start_date"] != null)
            {
              restrictions.StartDate = DateTime.Parse((string)timeRestrictions["start_date"]);
            }
            if ((string)timeRestrictions["end_date"] != null)
            {
              restrictions.EndDate = DateTime.Parse((string)timeRestrictions["end_date"]);
            }
            // recurring_days must be an array. Names are matched ignoring case, so "monday"
            // becomes DayOfWeek.Monday.
            var daysArray = (JArray)timeRestrictions["recurring_days"];
            restrictions.RecurringDays = new List<DayOfWeek>();
            foreach (var dayToken in daysArray)
            {
              string day = (string)dayToken;
              DayOfWeek dayOfWeek;
              // Names that do not parse add no day.
              if (Enum.TryParse(day, true, out dayOfWeek))
              {
                restrictions.RecurringDays.Add(dayOfWeek);
              }
            }
            // Times are read only when all_day is false, e.g. "09:30" parses to 9 h 30 min. When
            // all_day is true, StartTime and EndTime stay TimeSpan.Zero.
            restrictions.AllDay = (bool)timeRestrictions["all_day"];
            if (!restrictions.AllDay)
            {
              restrictions.StartTime = TimeSpan.Parse((string)timeRestrictions["start_time"]);
              restrictions.EndTime = TimeSpan.Parse((string)timeRestrictions["end_time"]);
            }
            mediaObj.TimeRestrictions = restrictions;
            break;
        }
      }
      // Labels is never null after parsing: an absent labels key gives an empty list, and each
      // label object adds only its id.
      mediaObj.Labels = new List<string>();
      if (item["labels"] != null)
      {
        foreach (JObject label in item["labels"])
        {
          mediaObj.Labels.Add((string)label["id"]);
        }
      }
      return mediaObj;
    }
  }
}
