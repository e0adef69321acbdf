/*
 * Adds detail under a notification setup, through NotifSetupId, for one SendToId: email, SMS and
 * push values, each with a time string and a summarized flag. Deletion is soft, with its date and
 * audit fields.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class TrnNotifSetupAdvanced
    {
        public int NotifSetupAdvId { get; set; }
        public int NotifSetupId { get; set; }
        public short SendToId { get; set; }
        public string Email { get; set; }
        public string EmailTime { get; set; }
        public bool EmailIsSum { get; set; }
        public string Sms { get; set; }
        public string Smstime { get; set; }
        public bool SmsisSum { get; set; }
        public string Push { get; set; }
        public string PushTime { get; set; }
        public bool PushIsSum { get; set; }
        public bool IsDelete { get; set; }
        public DateTime? DeletedDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
