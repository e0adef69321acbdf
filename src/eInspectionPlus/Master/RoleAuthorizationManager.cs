/*
 * Builds the permission list for one role in a tenant by joining its role authorization rows with
 * the role menu rows and with the active roles. Each result row carries the View, New, Edit,
 * Delete and Authorize flags, together with the role's name and description and the menu's code,
 * description and parent id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using Newtonsoft.Json;
using eInspectionPlus.Model.Master;
using System.Data;
using Azure.Core;
using eInspectionPlus.Notification;
using Microsoft.AspNetCore.Http;

namespace eInspectionPlus.Master
{
    public class RoleAuthorizationManager
    {
        private GenericRepository<MstRoleAuthorization> _repoRoleAuth;
        private GenericRepository<MstRoleMenu> _roleMenu;
        private GenericRepository<MstRole> _role;
        public RoleAuthorizationManager(GenericRepository<MstRoleAuthorization> repoRoleAuth, GenericRepository<MstRoleMenu> roleMenu, GenericRepository<MstRole> role)
        {
            try
            {
                _repoRoleAuth = repoRoleAuth;
                _roleMenu = roleMenu;
                _role = role;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the keys "TenantCode" and "RoleId"; a missing key throws, and Convert.ToInt32
        /// throws FormatException for a RoleId that is not a number.
        /// </summary>
        public List<RoleAuthorization> GetRoleAuthorizations(Dictionary<string, string> dictionary)
        {
            try
            {
                List<RoleAuthorization> roleAuthorizations = new List<RoleAuthorization>();
                 
                // Both joins are inner joins: an authorization row without a matching menu, or
                // whose role is not active, is left out. With RoleId 5 and role 5 inactive, the
                // result is empty. ToList loads the first join's results, so the join with the
                // roles runs in memory over that list.
                return (from rauth in _repoRoleAuth.GetWithFilter(dictionary["TenantCode"], x=>x.RoleId == Convert.ToInt32(dictionary["RoleId"]))
                                    join rmenu in _roleMenu.GetWithFilter(dictionary["TenantCode"], null) on rauth.RoleMenuId equals rmenu.RoleMenuId
                                    select new { roleAuth = rauth, roleMenu = rmenu }).ToList()
                                    .Join(_role.GetWithFilter(dictionary["TenantCode"], x => x.IsActive == true), rauth => rauth.roleAuth.RoleId, r => r.RoleId,
                                    (rauth, r) => new { roleAuth = rauth.roleAuth, roleMenu = rauth.roleMenu, role = r }).Select(x => new RoleAuthorization()
                                    {
                                        RoleAuthorizationId = x.roleAuth.RoleAuthorizationId,
                                        RoleId = x.roleAuth.RoleId,
                                        RoleMenuId = x.roleAuth.RoleMenuId,
                                        RoleName = x.role.RoleName,
                                        RoleDescription = x.role.RoleDescription,
                                        View = x.roleAuth.View,
                                        New = x.roleAuth.New,
                                        Edit = x.roleAuth.Edit,
                                        Delete = x.roleAuth.Delete,
                                        Authorize = x.roleAuth.Authorize,
                                        CreatedOn = x.roleAuth.CreatedOn,
                                        CreatedBy = x.roleAuth.CreatedBy,
                                        ModifiedOn = x.roleAuth.ModifiedOn,
                                        ModifiedBy = x.roleAuth.ModifiedBy,
                                        RoleMenuCode = x.roleMenu.RoleMenuCode,
                                        RoleMenuDescription = x.roleMenu.RoleMenuDescription,
                                        ParentId = x.roleMenu.ParentId
                                    }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
