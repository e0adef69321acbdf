/*
 * Pairs an ERPTimeZone value with a TimeZoneIdentifier string.
 */
using System;

namespace eInspectionPlus.Model.Master
{
    public class TimeZone
    {
        public string ERPTimeZone { get; set; }
        public string TimeZoneIdentifier { get; set; }
    }
}
