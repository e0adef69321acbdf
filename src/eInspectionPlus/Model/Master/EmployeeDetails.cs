/*
 * Extends EmployeeMain with the employee's email, culture and two mobile numbers, and with a
 * foreman's code, name, culture and email, so one object carries both people.
 */
namespace eInspectionPlus.Model.Master
{
    public class EmployeeDetails : EmployeeMain
    {
        public string? EmployeeEmail { get; set; }
        public int? NonServiceEmployee { get; set; }
        public string? EmpCulture { get; set; } = string.Empty;
        public string? ForemanCode { get; set; } = string.Empty;
        public string? ForemanName { get; set; } = string.Empty;
        public string? ForemanCulture { get; set; } = string.Empty;
        public string? ForemanEmailId { get; set; } = string.Empty;
        public string? EmpMobile1 { get; set; } = string.Empty;
        public string? EmpMobile2 { get; set; } = string.Empty;
    }
}
