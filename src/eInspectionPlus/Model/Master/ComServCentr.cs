/*
 * Links one user, by UserId, to a company and service center pair, with nullable defaults for each
 * and the usual audit fields.
 */
using System;

namespace eInspectionPlus.Model.Master
{
    public class ComServCentr
    {
        public int ComServCentrDtlId { get; set; }
        public int UserId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string? DefaultCompany { get; set; }
        public string? DefaultServiceCenter { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
    }
}
