/*
 * Records one inspection transaction: company, service center, customer and unit, with linked
 * service order and rental contract references. It also holds submission, upload and delete flags,
 * audit fields, activity details, an error message and a purpose.
 */
using System;

namespace eInspectionPlus.Model.Application
{
    public class TransactionDetails
    {
        public int eInspectionId { get; set; }
        public string eFormsTransactionId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public int ActivityTypeId { get; set; }
        public string CustomerId { get; set; }
        public bool IsSubmited { get; set; }
        public bool IsDocumentUploaded { get; set; }
        public string UnitNo { get; set; }
        public string SerialNo { get; set; }
        public string ServiceOrderNo { get; set; }
        public string RentalContractNo { get; set; }
        public string RentalPositionNo { get; set; }
        public string OldUnitNo { get; set; }
        /// <summary>
        /// CreatedOn is non-nullable and defaults to DateTime.MinValue when unset, while ModifiedOn
        /// is nullable and stays null until assigned.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public bool IsDelete { get; set; }

        /// <summary>
        /// ActivityNo defaults to 0, and ActivityName and FunctionalAction default to null, when
        /// they are not set.
        /// </summary>
        public int ActivityNo { get; set; }
        public string ActivityName { get; set; }
        public string FunctionalAction { get; set; }

        public string ErrorMessage { get; set; }
        public string Purpose { get; set; }
    }
}
