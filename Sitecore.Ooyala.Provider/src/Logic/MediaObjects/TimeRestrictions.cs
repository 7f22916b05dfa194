/*
 * Schedule data filled by MediaObject.Parse. Both kinds of restriction set the dates, while only
 * recurring ones set the days, AllDay and times.
 */
using System;
using System.Collections.Generic;

namespace Sitecore.Ooyala.Provider.Logic.MediaObjects
{
  public class TimeRestrictions
  {
    public enum RestrictionsType
    {
      range,
      recurring
    }

    public RestrictionsType Type { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public List<DayOfWeek> RecurringDays { get; set; }
    public bool AllDay { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
  }
}
