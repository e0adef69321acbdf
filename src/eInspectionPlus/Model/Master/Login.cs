/*
 * Gathers sign-in data: user name, password, tenant and email, remember-me and AD flags, client
 * version codes, an app image with its modified date, and sync dates. It also holds an Azure AD
 * token, an OTP, a validation type and an AzureConfiguration.
 */
using System;
using eInspectionPlus.Model.Application;

namespace eInspectionPlus.Model.Master
{
    public class Login
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string TenantCode { get; set; }
        public string Email { get; set; }
        public DateTime LastActivityDate { get; set; }
        public bool RememberMe { get; set; }
        public bool ADEnabled { get; set; }
        public string Environment { get; set; }
        public string AppImage { get; set; }
        public DateTime AppImageModifiedDate { get; set; }
        public string Version { get; set; }
        public string VersionCode { get; set; }
        public string AndroidVersionCode { get; set; }
        /// <summary>
        /// The three sync dates are nullable, so a missing date is null rather than
        /// DateTime.MinValue, unlike LastActivityDate and AppImageModifiedDate.
        /// </summary>
        public DateTime? LastConfigSyncDate { get; set; }
        public DateTime? LastRoleSyncDate { get; set; }
        public string ValidationType { get; set; }
        public string azureAdToken { get; set; }
        public string OTP { get; set; }
        public bool IsAzureAD { get; set; }
        public AzureConfiguration azureConfiguration { get; set; }
        public DateTime? LastLocalizeSyncDate { get; set; }
    }
}
