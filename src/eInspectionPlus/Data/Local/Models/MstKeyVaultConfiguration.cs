/*
 * Holds the key vault switch and its connection settings: vault URL, client and tenant ids and
 * client secret, with audit fields.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class MstKeyVaultConfiguration
    {
        public int KeyVaultConfigurationId { get; set; }
        public bool EnableKeyVault { get; set; }
        public string KeyVaultURL { get; set; }
        public string ClientID { get; set; }
        public string TenantID { get; set; }
        public string ClientSecret { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
