/*
 * Carries one user's identity, role, regional settings, default service center and company, token
 * and related lists in a single object. Most string properties start as empty strings rather than
 * null, though their nullable type still lets callers assign null. The lists and the nullable
 * flags have no initializer and stay null until set.
 */
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using System;
using System.Collections.Generic;

namespace eInspectionPlus.Model.Master
{
    public class AppUser
    {
        public int UserId { get; set; }
        public string? UserName { get; set; } = string.Empty;
        public string? PrincipalName { get; set; } = string.Empty;
        public string? EmployeeCode { get; set; } = string.Empty;
        public string? EmployeeName { get; set; } = string.Empty;
        public int RoleId { get; set; } = 0;
        public string? RoleName { get; set; } = string.Empty;
        public string? Culture { get; set; } = string.Empty;
        public string? TimeZone { get; set; } = string.Empty;
        public string? TimeZoneIdentifier { get; set; } = string.Empty;
        public string? ShortTimeZone { get; set; } = string.Empty;
        public string? DefaultServCenter { get; set; } = string.Empty;
        public string? DefaultServCenterDesc { get; set; } = string.Empty;
        public string? DefaultCompany { get; set; } = string.Empty;
        public string? TenantCode { get; set; } = string.Empty;
        public int Count { get; set; } = 0;
        /// <summary>
        /// Email is the only string here declared non-nullable, so code can read it without a null
        /// check while the empty default is kept.
        /// </summary>
        public string Email { get; set; } = string.Empty;
        public string? JwtToken { get; set; } = string.Empty;
        public DateTime? LastActivityDate { get; set; }
        public bool? IsActive { get; set; }
        public string? ProfileImage { get; set; } = string.Empty;
        /// <summary>
        /// IsActive and IsSuperAdmin are nullable, so unset is distinct from false; a check such as
        /// == true treats unset as false.
        /// </summary>
        public bool? IsSuperAdmin { get; set; }
        public List<eInspectionPlus.Model.Application.MobileAppMenu>? AppMenus { get; set; }
        public List<ApplicationConfiguration>? ApplicationConfigurations { get; set; }
        public List<eInspectionPlus.Model.Common.ServiceOrder>? SOAuthorization { get; set; }
        public List<RoleAuthorization>? RoleAuthorizations { get; set; }
        public List<eInspectionPlus.Model.Common.ServiceCenter>? UnMappedServiceCenter { get; set; }
        public bool IsLocalizationSync { get; set; }
    }
}
