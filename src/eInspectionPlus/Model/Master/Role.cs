/*
 * One role with name, description, audit fields and its menu permissions in lstRoleAuth; IsActive
 * and IsSysRole are nullable here, while RoleAuthorization.IsSysRole is a plain bool.
 */
using eInspectionPlus.Model.Common;
using System;
using System.Collections.Generic;


namespace eInspectionPlus.Model.Master
{
    public class Role
    {
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        public string RoleDescription { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public bool? IsActive { get; set; }
        public int TotalCount { get; set; }
        public List<RoleAuthorization> lstRoleAuth { get; set; }
        public bool? IsSysRole { get; set; }
    }
}
