/*
 * Joins an employee, the linked user account and a company and service center, and lists the
 * service centers mapped to them; IsSuperAdmin is nullable, so unset differs from false.
 */
using eInspectionPlus.Model.Common;
using System.Collections.Generic;

namespace eInspectionPlus.Model.Master
{
    public class EmployeeSCDetails
    {
        public string? EmployeeCode { get; set; }
        public string? EmployeeName { get; set; }
        public string EmailId { get; set; }
        public int UserId { get; set; }
        public string? UserName { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public bool? IsSuperAdmin { get; set; }
        public List<ServiceCenter>? MappedDetails { get; set; }
    }
}
