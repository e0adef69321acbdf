/*
 * Bundles a list of ApplicationImageView items with the user, tenant code and employee code that
 * go with them.
 */
using eInspectionPlus.Model.Master;

namespace eInspectionPlus.Model.Request
{
    public class ApplicationImageRequestModel
    {

        public List<ApplicationImageView> ApplicationImage { get; set; }
        public string User { get; set; }
        public string TenantCode { get; set; }
        public string EmployeeCode { get; set; }
    }
}
