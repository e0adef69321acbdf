/*
 * Holds one user account: login name and password field, employee code and name, principal name,
 * email, role, culture, time zone, edition and default menu, plus directory flags, mobile device
 * data and activity dates.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class MstUser
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string PrincipalName { get; set; }
        public string Email { get; set; }
        public int RoleId { get; set; }
        public string Culture { get; set; }
        public string TimeZone { get; set; }
        public string EmpCompany { get; set; }
        public string Shift { get; set; }
        public string TechnicianType { get; set; }
        public int EditionID { get; set; }
        public string DefaultMenu { get; set; }
        public bool IsADUser { get; set; }
        public bool IsAzureADUser { get; set; }
        /// <summary>
        /// Nullable, unlike IsADUser and IsAzureADUser, so it may be unset as well as true or
        /// false; MobileView is nullable the same way.
        /// </summary>
        public bool? IsSuperAdmin { get; set; }
        public string IxberiaDistributerId { get; set; }
        public string IxberiaUserId { get; set; }
        public bool? MobileView { get; set; }
        public string MobileDeviceToken { get; set; }
        public string MobileDeviceType { get; set; }
        public bool ShowIntro { get; set; }
        public DateTime? ForgotPwrdLinkDate { get; set; }
        public DateTime? LastActivityDate { get; set; }
        public DateTime? InActiveDate { get; set; }
        /// <summary>
        /// Separate from IsDelete and InActiveDate: the row carries both an active flag and a
        /// soft-delete flag with its DeletedDate.
        /// </summary>
        public bool IsActive { get; set; }
        public bool IsDelete { get; set; }
        public DateTime? DeletedDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
