/*
 * Holds one role: name, description, system-role, active and soft-delete flags, the delete date
 * and audit fields.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class MstRole
    {
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        public string RoleDescription { get; set; }
        public bool IsSysRole { get; set; }
        public bool IsActive { get; set; }
        public bool IsDelete { get; set; }
        public DateTime? DeletedDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
