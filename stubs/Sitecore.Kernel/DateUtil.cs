// Stand-in for the host's date helpers: dates are stored as ISO text, yyyyMMddTHHmmss.
using System;
using System.Globalization;

namespace Sitecore
{
    public static class DateUtil
    {
        public static string ToIsoDate(DateTime date)
        {
            return date.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>As ToIsoDate; the stand-in writes no time zone, whatever the second argument.</summary>
        public static string ToIsoDate(DateTime date, bool includeTicks)
        {
            return ToIsoDate(date);
        }

        /// <summary>ISO text (yyyyMMdd, optionally THHmmss) as a date; empty or other text gives DateTime.MinValue.</summary>
        public static DateTime IsoDateToDateTime(string isoDate)
        {
            DateTime date;
            return DateTime.TryParseExact(isoDate, new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }
    }
}
