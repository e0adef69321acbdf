/*
 * Holds one client app that may call the API: its name, module, description, ClientId and
 * ClientSecretKey, and the UserId it acts as, with audit fields.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class MstAuthorizedApps
    {
        public int Id { get; set; }
        public string ClientName { get; set; }
        public int ModuleId { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Set by AuthorizedAppsManager.Add from a new Guid; AuthorizedAppsManager.Update copies
        /// name, module, description, secret and user, but not this.
        /// </summary>
        public string ClientId { get; set; }
        public string ClientSecretKey { get; set; }
        public int UserId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
