/*
 * Holds one notification template, identified by module, functional point number, SendToId,
 * DeviceId, company, service center, culture and type, with its subject and body text. Flags mark
 * summarized, default, built-in and active templates; deletion is soft, with its date.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class TrnNotifTemplateSetup
    {
        public int TemplateSetupId { get; set; }
        public short ModuleId { get; set; }
        public int FunctionalPointNo { get; set; }
        public short SendToId { get; set; }
        public int DeviceId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string Culture { get; set; }
        public string Type { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsSummarized { get; set; }
        public bool IsDefault { get; set; }
        public bool BuiltIn { get; set; }
        public bool IsActive { get; set; }
        public bool IsDelete { get; set; }
        public DateTime? DeletedDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
