/*
 * Carries one employee image row: the employee, company and service center it belongs to, its path
 * and raw bytes, who created or last changed it and when, and a TotalCount integer carried on each
 * row.
 */
namespace eInspectionPlus.Model.Master
{
    public class EmployeeImageView
    {
        public int ImageId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string ImagePath { get; set; }
        public byte[] Image { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int TotalCount { get; set; }
    }
}
