/*
 * Bundles a list of Company entries with a CallFrom value and a default company.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Common
{
    public class CompanyModel
    {
        public List<Company> CompanyList { get; set; }
        public string CallFrom { get; set; }
        public string DefaultCompany { get; set; }
    }
}
