/*
 * One notification setup row keyed by NotifSetupId and scoped by module, functional point,
 * company, service center and country, with email and SMS To/Cc strings and audit fields.
 */
using System;

namespace eInspectionPlus.Model.Master
{
    public class NotifSetup
    {
        public int NotifSetupId { get; set; }
		/// <summary>
		/// ModuleId is int here but short in NotificationSetUp, so copying it there needs an
		/// explicit cast.
		/// </summary>
		public int ModuleId { get; set; }
        public int FunctionalPointId { get; set; }
		public bool IsDefault { get; set; }
		public string Company { get; set; }
		public string ServiceCenter { get; set; }
		public string CountryCode { get; set; }
		public string EmailGenTo { get; set; }
        public string EmailGenCc { get; set; }        
        public string SmsgenTo { get; set; }
		public string SmsgenCc { get; set; }
		public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
