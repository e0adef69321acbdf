/*
 * Holds one Azure application registration: instance URL, domain, application name, client id and
 * secret fields, sign-in and sign-out callback paths, and the iOSRedirectURI and AndroidRequest
 * values, with who created and last changed it.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class MstAzureConfiguration
    {
        public int AzureId { get; set; }
        public int ServiceId { get; set; }
        public string InstanceUrl { get; set; }
        public string DomainName { get; set; }
        public string ApplicationName { get; set; }
        public string ClientId { get; set; }
        public string ClientSecretId { get; set; }
        public string ClientSecreatValue { get; set; }
        public string CallbackPath { get; set; }
        public string SignedOutCallbackPath { get; set; }
        public string iOSRedirectURI { get; set; }
        public string AndroidRequest { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
