/*
 * Login session record holding where and when a user signed in and out, browser details and a
 * reason text.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class TrnSessionLog
    {
        public int LogId { get; set; }
        public string LoginIpaddress { get; set; }
        public DateTime LoginStartTime { get; set; }
        /// <summary>
        /// Nullable, unlike LoginStartTime, so a row can exist without an end time.
        /// </summary>
        public DateTime? LoginEndTime { get; set; }
        public int CookieHash { get; set; }
        public string Reason { get; set; }
        public string LoginHostName { get; set; }
        public string BrowserDetails { get; set; }
        public string UserName { get; set; }
        public string LogoutIpaddress { get; set; }
        public string LogoutHostName { get; set; }

    }
}
