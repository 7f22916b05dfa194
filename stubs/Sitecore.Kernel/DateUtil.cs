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
    }
}
