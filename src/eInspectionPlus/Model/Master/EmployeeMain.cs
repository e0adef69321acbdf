/*
 * Base employee fields that EmployeeDetails extends, plus a TotalCount carried on each row.
 */
namespace eInspectionPlus.Model.Master
{
    public class EmployeeMain
    {
        public string EmployeeCode { get; set; }
        public string? EmployeeName { get; set; }
        public string? ServiceCenter { get; set; }
        public int TotalCount { get; set; }
    }
}
