/*
 * Stores one distributor record with its credentials, two endpoint URLs, a deletion flag and audit
 * fields.
 */
using System;

namespace eInspectionPlus.Model.Master
{
    public class CSSIxberiaDistributor
    {
        public int IxberiaDistributorId { get; set; }
        public string Distributor { get; set; } = string.Empty;
        public string DistributorId { get; set; } = string.Empty;
        public string DistributorPassword { get; set; } = string.Empty;
        public string Cssurl { get; set; } = string.Empty;
        public string CallbackUrl { get; set; } = string.Empty;
        public bool IsDeleted { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; } = string.Empty;
        /// <summary>
        /// The required strings all start empty; only the modification fields may be null.
        /// </summary>
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
    }
}
