/*
 * Combines one notification setup's selected values with SelectListItem option lists for company,
 * service center, module, action, recipient type and country code. It also holds the advanced
 * per-recipient rows in ListNotifAdv, separate generic, email and SMS To/Cc strings, send-timing
 * strings, audit fields and a TotalCount.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace eInspectionPlus.Model.Common
{
    public class NotificationSetUp
    {
        /// <summary>
        /// The six SelectListItem lists start empty, so a new instance never has them null;
        /// ListNotifAdv is not set here and stays null until assigned.
        /// </summary>
        public NotificationSetUp()
        {
            Companies = new List<SelectListItem>();
            ServiceCenters = new List<SelectListItem>();
            Modules = new List<SelectListItem>();
            Actions = new List<SelectListItem>();
            SendToList = new List<SelectListItem>();
            CountryCodes = new List<SelectListItem>();
        }
		public int NotifSetUpId { get; set; }
		public List<SelectListItem> Companies { get; set; }
		public List<SelectListItem> ServiceCenters { get; set; }
		public List<SelectListItem> Modules { get; set; }
		public List<SelectListItem> Actions { get; set; }
		public List<SelectListItem> SendToList { get; set; }
		public List<SelectListItem> CountryCodes { get; set; }
        public List<NotifAdvSetUp> ListNotifAdv { get; set; }
        public string CountryCode { get; set; }
		public string CountryName { get; set; }
		public string Company { get; set; }
		public string ServiceCenter { get; set; }
		/// <summary>
		/// ModuleId and SendToId are short while ActionId is int; copying the int
		/// NotifSetup.ModuleId into this property needs an explicit cast.
		/// </summary>
		public short ModuleId { get; set; }
		public string ModuleName { get; set; }
		public int ActionId { get; set; }
		public string ActionName { get; set; }
		public short SendToId { get; set; }
        public string SendToName { get; set; }
		public bool IsDefault { get; set; }
		/// <summary>
		/// GenTo and GenCc are independent of the email and SMS To/Cc pairs below; nothing here
		/// links them.
		/// </summary>
		public string GenTo { get; set; }
		public string GenCc { get; set; }
        public string EmailGenTo { get; set; }
        public string EmailGenCc { get; set; }
        public string SMSGenTo { get; set; }
        public string SMSGenCc { get; set; }
        public string TenantCode { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public System.DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public int TotalCount { get; set; }
        public bool ChkDuplicateRecord { get; set; }
        public string NotifSendImmediate { get; set; }
        public string NotifSendDelayed { get; set; }
        public string NotifSendFixed { get; set; }
        public int UserId { get; set; }
        public bool IsDelete { get; set; }
        public string FunctionalPointSendToMapping { get; set; }
        public string EmployeeCode { get; set; }
        public bool BuiltIn { get; set; }
    }
}
