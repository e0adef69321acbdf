/*
 * Holds one template setup: the chosen company, service center, module, action, type, device,
 * language and send-to values, a subject and body with separate Android and iOS template strings,
 * and created and modified audit fields. Nine lists, eight of SelectListItem for dropdown options
 * plus one of TemplateAttribute, are created empty in the constructor so a view can bind to them
 * at once.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace eInspectionPlus.Model.Common
{
    public class TemplateSetUp
    {
        /// <summary>
        /// Creating every list up front lets code append options without null checks; the public
        /// setters can still replace any list with null.
        /// </summary>
        public TemplateSetUp()
        {
            Companies = new List<SelectListItem>();
            ServiceCenters = new List<SelectListItem>();
            Modules = new List<SelectListItem>();
            Actions = new List<SelectListItem>();
            Types = new List<SelectListItem>();
            Languages = new List<SelectListItem>();
            SendToList = new List<SelectListItem>();
            TempAttrib = new List<TemplateAttribute>();
            DeviceTypes = new List<SelectListItem>();
        }
        public int TemplateSetUpId { get; set; }
        public List<SelectListItem> Companies { get; set; }
        public List<SelectListItem> ServiceCenters { get; set; }
        public List<SelectListItem> Modules { get; set; }
        public List<SelectListItem> Actions { get; set; }
        public List<SelectListItem> Types { get; set; }
        public List<SelectListItem> Languages { get; set; }
        public List<SelectListItem> SendToList { get; set; }
        public List<SelectListItem> DeviceTypes { get; set; }
        public List<TemplateAttribute> TempAttrib { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        /// <summary>
        /// ModuleId and SendToId are short while ActionId and DeviceId are int, so an int value
        /// above 32767 does not fit the short members.
        /// </summary>
        public short ModuleId { get; set; }
        public string ModuleName { get; set; }
        public int ActionId { get; set; }
        public string ActionName { get; set; }
        public string Type { get; set; }
        public int DeviceId { get; set; }
        public string LanguageCode { get; set; }
        public bool IsDefault { get; set; }
        public bool IsSummarized { get; set; }
        public short SendToId { get; set; }
        public string SendToName { get; set; }
        public string Subject { get; set; }
        public string TemplateBody { get; set; }
        public string TenantCode { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// ModifiedOn is nullable, so a never-modified record can hold null, while CreatedOn, a
        /// plain DateTime, defaults to DateTime.MinValue.
        /// </summary>
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public int TotalCount { get; set; }
        public bool ChkDuplicateRecord { get; set; }
        public int UserId { get; set; }
        public bool IsDelete { get; set; }
        public bool IsActive { get; set; }
        public string FunctionalPointSendToMapping { get; set; }
        public string EmployeeCode { get; set; }
        public string AndroidTemplate { get; set; }
        public string IOSTemplate { get; set; }
        public bool BuiltIn { get; set; }
    }
}
