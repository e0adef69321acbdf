/*
 * A user's profile: identity, employee, role, culture and time zones, default company and service
 * center, tenant, token, activity time, image data, a default menu, app menus and sync flags. It
 * inherits every RoleAuthorization field as well.
 */
using System;
using System.Collections.Generic;
using eInspectionPlus.Model.Application;

namespace eInspectionPlus.Model.Master
{
    public class User : RoleAuthorization
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string PrincipalName { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        /// <summary>
        /// Hides the inherited RoleAuthorization.RoleId; the two are separate values, and code
        /// holding the object as RoleAuthorization reads the base one.
        /// </summary>
        public int RoleId { get; set; }
        public string Culture { get; set; }
        public string TimeZone { get; set; }
        public string ShortTimeZone { get; set; }
        public string DefaultServCenter { get; set; }
        public string DefaultServCenterDesc { get; set; }
        public string DefaultCompany { get; set; }
        public string TenantCode { get; set; }
        public DateTime? UtcTime { get; set; }
        public int Count { get; set; }
        public string Email { get; set; }
        public string JwtToken { get; set; }
        public DateTime? LastActivityDate { get; set; }
        public string VdPath { get; set; }
        public bool IsActive { get; set; }
        public string ProfileImage { get; set; }
        public string UserImgPath { get; set; }
        /// <summary>
        /// Image bytes live here while UserImgPath and ProfileImage are strings; nothing in this
        /// class keeps them in step.
        /// </summary>
        public byte[] UserImgData { get; set; }
        public bool? IsSuperAdmin { get; set; }
        public string DefaultMenu { get; set; }
        public List<MobileAppMenu> AppMenus { get; set; }
        public bool ShowIntroScreen { get; set; }
        public bool SyncConfigSettings { get; set; }
        public bool SyncRoleAuthorization { get; set; }
    }

}
