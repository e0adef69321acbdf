/*
 * Bundles a list of EmployeeImageView items with the user, tenant code and employee code that go
 * with them.
 */
using eInspectionPlus.Model.Master;

namespace eInspectionPlus.Model.Request
{
    public class ImageRequestModel
    {

        public List<EmployeeImageView> EmployeeImages { get; set; }
        public string User { get; set; }
        public string TenantCode { get; set; }
        public string EmployeeCode { get; set; }
    }
}
