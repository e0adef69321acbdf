/*
 * Represents one client registration tied to a module and a user, with audit fields, a list of
 * module options and a total count for paged listings.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;

namespace eInspectionPlus.Model.Master
{
    public class AuthorizedApps
    {

        /// <summary>
        /// Starts Modules as an empty list so code that enumerates it never meets null unless a
        /// caller replaces it.
        /// </summary>
        public AuthorizedApps()
        {
            Modules = new List<SelectListItem>();
        }
        public int Id { get; set; }
        public string? ClientName { get; set; }
        public int ModuleId { get; set; }
        public string? ModuleName { get; set; }
        public string? Description { get; set; }
        /// <summary>
        /// ClientId, ClientSecretKey and WebAPIbase are declared non-nullable but get no
        /// initializer, so they are null until assigned.
        /// </summary>
        public string ClientId { get; set; }
        public string ClientSecretKey { get; set; }
        public int UserId { get; set; }
        public string? CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string? ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string? TenantCode { get; set; }
        public string? EmployeeCode { get; set; }
        public List<SelectListItem> Modules { get; set; }
        public int TotalCount { get; set; }
        public string WebAPIbase { get; set; }
        public bool ChkDuplicateRecord { get; set; }
    }
}
