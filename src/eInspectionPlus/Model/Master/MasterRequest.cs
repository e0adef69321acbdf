/*
 * Holds paging, search and sort parameters for a list request, scoped by tenant, company, role and
 * employee; IsSuperAdmin is nullable, so it can stay unset.
 */
namespace eInspectionPlus.Model.Master
{
    public class MasterRequest
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string SearchCriteria { get; set; }
        public string Sorting { get; set; }
        public string SortOrder { get; set; }
        public string TenantCode { get; set; }
        public string Company { get; set; }
        public string RoleId { get; set; }
        public string EmployeeCode { get; set; }
        public bool? IsSuperAdmin { get; set; }
    }
}
