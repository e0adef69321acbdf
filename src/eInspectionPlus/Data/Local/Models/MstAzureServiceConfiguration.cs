/*
 * Holds one Azure service entry under ServiceId: its service name, tenant name and id, and primary
 * domain, with audit fields.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class MstAzureServiceConfiguration
    {
        public int ServiceId { get; set; }
        public string ServiceName { get; set; }
        public string TenantName { get; set; }
        public string TenantId { get; set; }
        public string PrimaryDomain { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
