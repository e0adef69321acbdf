// Stand-in for the TimeZoneNames package (not served by any registry): the called member only. It gives a time zone's
// standard and daylight abbreviations, built from the initials of the zone's standard and daylight names
// ("W. Europe Standard Time" gives "WEST"), or its UTC offset where the zone has no name.
using System;
using System.Linq;
using TimeZoneConverter;

namespace TimeZoneNames
{
    public class TimeZoneValues
    {
        public string Generic { get; set; }
        public string Standard { get; set; }
        public string Daylight { get; set; }
    }

    public static class TZNames
    {
        public static TimeZoneValues GetAbbreviationsForTimeZone(string timeZoneId, string languageKey)
        {
            TimeZoneInfo zone = TZConvert.GetTimeZoneInfo(timeZoneId);
            return new TimeZoneValues
            {
                Generic = Abbreviate(zone.DisplayName, zone),
                Standard = Abbreviate(zone.StandardName, zone),
                Daylight = Abbreviate(zone.DaylightName, zone)
            };
        }

        private static string Abbreviate(string name, TimeZoneInfo zone)
        {
            if (string.IsNullOrWhiteSpace(name) || name.StartsWith("GMT") || name.StartsWith("UTC") || name.StartsWith("("))
            {
                TimeSpan offset = zone.BaseUtcOffset;
                return "UTC" + (offset < TimeSpan.Zero ? "-" : "+") + offset.ToString(@"hh\:mm");
            }
            return new string(name.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(w => char.ToUpperInvariant(w[0])).ToArray());
        }
    }
}
