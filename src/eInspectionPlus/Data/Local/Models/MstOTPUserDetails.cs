/*
 * Holds a user name with email and phone for OTP, an IsActive flag that is nullable, so it may be
 * unset as well as true or false, and audit fields.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class MstOTPUserDetails
    {
        public int OTPUserDetailId { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public bool? IsActive { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
