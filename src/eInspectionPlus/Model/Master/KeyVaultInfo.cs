/*
 * Holds an on/off flag for using a key vault, its URL, and client and tenant credentials.
 */
namespace eInspectionPlus.Model.Master
{
    public class KeyVaultInfo
    {
        public bool EnableKeyVault { get; set; }
        public string KeyVaultURL { get; set; }
        public string ClientID { get; set; }
        public string TenantID { get; set; }
        public string ClientSecret { get; set; }
    }
}
