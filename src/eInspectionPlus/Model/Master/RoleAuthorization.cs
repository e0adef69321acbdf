/*
 * One role's permissions on one menu, linked by RoleId and RoleMenuId: five action flags, View,
 * New, Edit, Delete and Authorize, each with a nullable Enable counterpart and a Select
 * counterpart, plus menu code, description, ParentId and audit fields.
 */
using System;

namespace eInspectionPlus.Model.Master
{
    /// <summary>
    /// User and UserList derive from this class, so every user and user list object also carries
    /// these permission fields.
    /// </summary>
    public class RoleAuthorization
    {
        public int RoleAuthorizationId { get; set; }
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        public string RoleDescription { get; set; }
        public int RoleMenuId { get; set; }
        public bool View { get; set; }
        public bool New { get; set; }
        public bool Edit { get; set; }
        public bool Delete { get; set; }
        public bool Authorize { get; set; }
        public bool? EnableView { get; set; }
        public bool? EnableNew { get; set; }
        public bool? EnableEdit { get; set; }
        public bool? EnableDelete { get; set; }
        public bool? EnableAuthorize { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? RecLastUpdatedOn { get; set; }
        public string RoleMenuCode { get; set; }
        public string RoleMenuDescription { get; set; }
        public int ParentId { get; set; }
        public bool IsSysRole { get; set; }
        public bool ViewSelect { get; set; }
        public bool NewSelect { get; set; }
        public bool EditSelect { get; set; }
        public bool DeleteSelect { get; set; }
        public bool AuthorizeSelect { get; set; }
    }
}
