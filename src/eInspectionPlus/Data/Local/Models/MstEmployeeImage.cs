/*
 * Holds one employee's picture, as path and raw bytes, per company and service center, with an
 * active flag and audit fields.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class MstEmployeeImage
    {
        public int EmpImageId { get; set; }
        public string EmployeeCode { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string ImagePath { get; set; }
        public byte[] ImageData { get; set; }
        public bool IsActive { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
