/*
 * Holds a company identifier with a default-company value and a tenant code.
 */
namespace eInspectionPlus.Model.Common
{
    public class Company
    {
        public string CompanyId { get; set; }
        public string DefaultCompany { get; set; }
        public string TenantCode { get; set; }
    }
}
