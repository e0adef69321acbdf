/*
 * One-time-password history row; [Key] makes TrnOTPHistoryId the primary key, and OTPUserDetailId
 * holds the related user detail id.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace eInspectionPlus.Data.Local.Models
{
    public class TrnOTPHistory
    {
        [Key]
        public int TrnOTPHistoryId { get; set; }
        public int OTPUserDetailId { get; set; }
        public string OTP { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }

    }
}
