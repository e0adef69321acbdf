/*
 * Sets notification recipients for one module and functional point within a company, service
 * center and country code, as email and SMS to and cc strings. IsDefault and BuiltIn mark the
 * setup, and deletion is soft, with its date and audit fields.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class TrnNotifSetup
    {
        public int NotifSetupId { get; set; }
        public short ModuleId { get; set; }
        public int FunctionalPointId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string CountryCode { get; set; }
        public string EmailGenTo { get; set; }
        public string EmailGenCc { get; set; }
        public string SmsgenTo { get; set; }
        public string SmsgenCc { get; set; }
        public bool IsDefault { get; set; }
        public bool BuiltIn { get; set; }
        public bool IsDelete { get; set; }
        public DateTime? DeletedDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
