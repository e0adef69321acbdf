/*
 * Links a UserId to a company and service center, along with a default company and service center,
 * with a soft-delete flag and audit fields.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class MstCompanyAndServiceCenterDetail
    {
        public int CompanyServiceCenterId { get; set; }
        public int UserId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string DefaultCompany { get; set; }
        public string DefaultServiceCenter { get; set; }
        public bool IsDelete { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
