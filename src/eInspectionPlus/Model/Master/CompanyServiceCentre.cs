/*
 * Names a company and service center pair, with a nullable delete flag that starts false.
 */
namespace eInspectionPlus.Model.Master
{
    public class CompanyServiceCentre
    {
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public bool? IsDelete { get; set; } = false;
    }
}
