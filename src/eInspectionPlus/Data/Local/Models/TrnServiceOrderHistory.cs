/*
 * Row describing one service-order action for an activity on a unit. It records the company,
 * activity and service order concerned, the outcome in IsSuccess and ErrorDetails, and audit
 * fields.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class TrnServiceOrderHistory
    {
        public int ServiceOrderHistoryID { get; set; }
        public string eInspectionId { get; set; }
        public string eFormsTransactionId { get; set; }
        public string Company { get; set; }
        public int ActivityTypeId { get; set; }
        public int ActivityNo { get; set; }
        public string UnitNo { get; set; }
        public string SerialNo { get; set; }
        public string UserAction { get; set; }
        public string ServiceOrderNo { get; set; }
        public string ErrorDetails { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// Nullable, unlike CreatedOn, so a row can exist before any modification is recorded.
        /// </summary>
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public bool IsSuccess { get; set; }
        public bool IsActive { get; set; }
    }
}
