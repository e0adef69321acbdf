using System;

namespace eInspectionPlus.Web.Common
{
    /// <summary>
    /// The user's clock: now in the user's time zone (a Windows or IANA id, as MstUser.TimeZone holds it).
    /// </summary>
    public static class UserTimezone
    {
        public static DateTime GetCurrentLocalTime(string timeZone)
        {
            // FindSystemTimeZoneById throws TimeZoneNotFoundException when the host does not know
            // the id. The result has Kind Unspecified.
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById(timeZone));
        }
    }
}
