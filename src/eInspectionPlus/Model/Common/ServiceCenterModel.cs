/*
 * Bundles a list of ServiceCenter entries with a CallFrom value and a default service center.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Common
{
    public class ServiceCenterModel
    {
        public List<ServiceCenter> ServiceCenterList { get; set; }
        public string CallFrom { get; set; }
        public string DefaultServiceCenter { get; set; }
    }
}
