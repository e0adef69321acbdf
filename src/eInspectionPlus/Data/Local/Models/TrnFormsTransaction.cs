/*
 * Records one inspection form transaction under eInspectionId, with its eFormsTransactionId,
 * company, service center, activity type and number, unit, old unit and serial numbers, customer,
 * rental contract and position, purpose and service order. Flags show whether it was submitted,
 * whether its document was uploaded, and whether it was deleted.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class TrnFormsTransaction
    {
        public int eInspectionId { get; set; }
        public string eFormsTransactionId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public int ActivityTypeId { get; set; }
        public int ActivityNo { get; set; }
        public string UnitNo { get; set; }
        public string OldUnitNo { get; set; }
        public string SerialNo { get; set; }
        public string CustomerId { get; set; }
        public string RentalContractNo { get; set; }
        public string RentalPositionNo { get; set; }
        public string Purpose { get; set; }
        public string ServiceOrderNo { get; set; }
        public bool IsSubmited { get; set; }
        public bool IsDocumentUploaded { get; set; }
        public bool IsDelete { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
