/*
 * Grants one role the View, New, Edit, Delete and Authorize rights on one role menu entry, by
 * RoleId and RoleMenuId, with a soft-delete flag and audit fields.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class MstRoleAuthorization
    {
        public int RoleAuthorizationId { get; set; }
        public int RoleId { get; set; }
        public int RoleMenuId { get; set; }
        public bool View { get; set; }
        public bool New { get; set; }
        public bool Edit { get; set; }
        public bool Delete { get; set; }
        public bool Authorize { get; set; }
        public bool IsDelete { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
