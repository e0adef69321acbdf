using System;
using TimeZoneConverter;

namespace eInspectionPlus.Common
{
    public static class TimeZones
    {
        /// <summary>
        /// The UTC time of a local time in the given time zone (Windows or IANA id).
        /// </summary>
        public static DateTime GetUtcTime(DateTime localTime, string timeZone)
        {
            // Forcing Unspecified is needed because ConvertTimeToUtc throws when a Local or Utc
            // time does not match the source zone. A time that does not exist in that zone also
            // throws.
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(localTime, DateTimeKind.Unspecified), TZConvert.GetTimeZoneInfo(timeZone));
        }
    }
}
