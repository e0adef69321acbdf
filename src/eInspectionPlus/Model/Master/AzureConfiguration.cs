/*
 * Holds one Azure sign-in setup: tenant and domain names, client identifier and secret fields,
 * callback paths, redirect settings for iOS and Android, audit fields and a switch for Azure
 * authentication.
 */
using System;

namespace eInspectionPlus.Model.Master
{
    public class AzureConfiguration
    {
        public int ServiceID { get; set; }
        public int AzureID { get; set; }
        public string? InstanceURL { get; set; } = string.Empty;
        public string? ServiceName { get; set; } = string.Empty;
        public string? TenantName { get; set; } = string.Empty;
        public string? TenantID { get; set; } = string.Empty;
        public string? PrimaryDomain { get; set; } = string.Empty;
        public string? DomainName { get; set; } = string.Empty;
        public string? ApplicationName { get; set; } = string.Empty;
        public string? ClientID { get; set; } = string.Empty;
        public string? ClientSecretID { get; set; } = string.Empty;
        public string? ClientSecretValue { get; set; } = string.Empty;
        public string? CallbackPath { get; set; } = string.Empty;
        public string? SignedOutCallbackPath { get; set; } = string.Empty;
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// CreatedBy is the one string here with neither a nullable type nor an initializer, so it
        /// is null until set.
        /// </summary>
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
        /// <summary>
        /// A plain bool, so Azure authentication reads as off until set.
        /// </summary>
        public bool IsAzureAuthentication { get; set; }
        public string? iOSRedirectURI { get; set; }  = string.Empty;
        public string? AndroidRequest { get; set; } = string.Empty;
    }
}
