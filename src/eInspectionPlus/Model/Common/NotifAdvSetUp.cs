/*
 * Advanced delivery settings for one recipient type under a notification setup, linked by
 * NotifSetupId, with email, SMS and push each having a value, a time and an IsSum flag, plus To/Cc
 * strings and audit fields.
 */
using System;

namespace eInspectionPlus.Model.Common
{
    public class NotifAdvSetUp
    {
        public int NotifSetupAdvId { get; set; }
        public int NotifSetupId { get; set; }
        /// <summary>
        /// A short, matching the short SendToId in NotificationSetUp.
        /// </summary>
        public short SendToId { get; set; }
        public string SendToName { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Times are strings, not DateTime or TimeSpan, so their format is set by whoever fills
        /// them.
        /// </summary>
        public string EmailTime { get; set; }
        public bool EmailIsSum { get; set; }
        public string EmailGenTo { get; set; }
        public string EmailGenCc { get; set; }
        public string SMSGenTo { get; set; }
        public string SMSGenCc { get; set; }
        public string SMS { get; set; }
        public string SMSTime { get; set; }
        public bool SMSIsSum { get; set; }
        public string Push { get; set; }
        public string PushTime { get; set; }
        public bool PushIsSum { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public bool IsEnable { get; set; }
    }
}
