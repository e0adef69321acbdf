/*
 * Extends User with employee, edition, shift, Ixberia, mobile device and account-state fields,
 * company and service center pairs, available cultures and an error message.
 */
using eInspectionPlus.Model.Common;
using System;
using System.Collections.Generic;

namespace eInspectionPlus.Model.Master
{
    public class UserDetails : User
    {
        public string TechnicianType { get; set; }
        public string EmpCompany { get; set; }
        public bool IsNonServiceEmp { get; set; }
        public string Edition { get; set; }
        public int EditionId { get; set; }
        /// <summary>
        /// Hides RoleAuthorization.RoleName, and CreatedOn, CreatedBy, ModifiedOn and ModifiedBy
        /// below hide the base audit fields, so the value read depends on the reference type.
        /// </summary>
        public string RoleName { get; set; }
        public string IxberiaDistributerId { get; set; }
        public string IxberiaUserId { get; set; }
        public string Shift { get; set; }
        public bool? MobileView { get; set; }
        public string MobileDeviceToken { get; set; }
        public string MobileDeviceType { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public int TotalCount { get; set; }
        public bool? IsADUser { get; set; }
        /// <summary>
        /// Neither list has an initializer, so both are null until assigned.
        /// </summary>
        public List<ComServCentr> listComServCentr { get; set; }
        public List<Culture> ListCulture { get; set; }
        public bool UserExists { get; set; }
        public bool ValidateLnk { get; set; }

        public string ErrorMsg { get; set; }
        public bool? IsAzureADUser { get; set; }
    }
}
