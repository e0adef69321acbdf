/*
 * One OTP record for a user in a tenant: email, phone and user name, the code with its creation
 * time, audit fields, a nullable IsActive and a SuperUsers option list.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace eInspectionPlus.Model.Master
{
    public class OTPUserDetails
    {
        public string TenantCode { get; set; }
        public int OTPUserDetailId { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string UserName { get; set; }
        public string OTP { get; set; }
        public DateTime OTPCreatedOn { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public bool? IsActive { get; set; }
        /// <summary>
        /// No initializer, so SuperUsers is null until assigned.
        /// </summary>
        public List<SelectListItem> SuperUsers { get; set; }
    }
}
