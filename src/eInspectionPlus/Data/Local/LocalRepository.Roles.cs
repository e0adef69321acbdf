/*
 * Reads and writes role, role-menu and role-authorization data, along with service-order history,
 * vendor mappings and country dialing codes, through the tenant-scoped Entity Framework context
 * `_context`. Most methods call `SetContext(tenantCode)` first. Those that take no tenant code use
 * whatever context an earlier call left in place. Roles and their authorization rows are never
 * removed: they are soft-deleted through `IsDelete`, and most readers filter on that flag.
 * `GetRoleById` is the only method that goes through `DBHelper` and a stored procedure; the others
 * use LINQ on the context. `InsertRole` must save the role row before its authorization rows,
 * because those rows take the saved role's `RoleId`.
 */
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Master;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;

namespace eInspectionPlus.Data.Local
{
    public partial class LocalRepository
    {
        /// <summary>
        /// Returns the active history row with the latest `ModifiedOn` for the given transaction,
        /// company, unit and activity, or null if there is none. No tenant is set here, so the
        /// query runs against the current context.
        /// </summary>
        public TrnServiceOrderHistory CheckServiceOrderHistory(string transactionID, string company, string unitNo, int activityNo)
        {
            try
            {
                return _context
                .Set<TrnServiceOrderHistory>().OrderByDescending(d => d.ModifiedOn).FirstOrDefault(p => p.eFormsTransactionId == transactionID && p.Company == company && p.UnitNo == unitNo && p.ActivityNo == activityNo && p.IsActive == true);
            }
            catch (Exception)
            {
                // A bare `throw` rethrows the exception with its original stack trace; every
                // method below uses the same try/catch shape, so callers see EF and ADO.NET
                // exceptions unchanged.
                throw;
            }
        }

        /// <summary>
        /// Appends one audit row for each service-order attempt and never updates an existing row.
        /// `IsActive = true` makes the row visible to `CheckServiceOrderHistory`, and success or
        /// failure is kept in `IsSuccess` and `ErrorDetails`.
        /// </summary>
        public void SaveServiceOrderHistory(TrnFormsTransaction trnFormsTransaction, string userAction, string serviceOrderNo, string errorDetails, bool isSuccess, string tenantCode)
        {
            try
            {
                // The tenant must be set before `Add`, so that the row is tracked and saved by
                // that tenant's context.
                SetContext(tenantCode);
                _context.Set<TrnServiceOrderHistory>().Add(new TrnServiceOrderHistory
                {
                    eInspectionId = trnFormsTransaction.eInspectionId.ToString(),
                    eFormsTransactionId = trnFormsTransaction.eFormsTransactionId,
                    Company = trnFormsTransaction.Company,
                    ActivityTypeId = trnFormsTransaction.ActivityTypeId,
                    ActivityNo = trnFormsTransaction.ActivityNo,
                    UnitNo = trnFormsTransaction.UnitNo,
                    SerialNo = trnFormsTransaction.SerialNo,
                    UserAction = userAction,
                    ServiceOrderNo = serviceOrderNo,
                    ErrorDetails = errorDetails,
                    CreatedOn = DateTime.UtcNow,
                    CreatedBy = trnFormsTransaction.ModifiedBy,
                    ModifiedOn = DateTime.UtcNow,
                    ModifiedBy = trnFormsTransaction.ModifiedBy,
                    IsSuccess = isSuccess,
                    IsActive = true
                });
                // Commits at once, so any save failure reaches the caller of this method.
                _context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Picks the most recently modified transaction for the unit and activity that is not
        /// flagged deleted and has a service order number; both null and empty numbers are skipped.
        /// </summary>
        public TrnFormsTransaction GetServiceOrder(string company, string unitNo, int activityNo)
        {
            try
            {
                return _context
                .Set<TrnFormsTransaction>().OrderByDescending(d => d.ModifiedOn).FirstOrDefault(p => p.Company == company && p.UnitNo == unitNo && p.ActivityNo == activityNo && p.IsDelete != true && p.ServiceOrderNo != "" && p.ServiceOrderNo != null);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstVendorMapping> GetAllVendors()
        {
            try
            {
                // Returns the whole vendor mapping table, with no filter or ordering.
                return _context.MstVendorMapping.Select(x => x).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public string GetCountryCodeById(int countryCode)
        {
            try
            {
                // The `countryCode` argument is matched against `CountryId`, and the method
                // returns that country's `DialingCode`, or null when no country matches.
                return _context.MstCountry.Where(x => x.CountryId == countryCode).Select(x => x.DialingCode).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }


        public IList GetActiveRoleMenus(string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Projects active menus into an anonymous type and returns them as a non-generic
                // `IList`, so callers only get these fields by reflection or serialization. Rows
                // are sorted by `SortOrder` after the projection.
                return _context.MstRoleMenu.Where(c => c.IsActive == true).Select(c => new { c.RoleMenuId, c.ParentId, c.RoleMenuCode, c.RoleMenuDescription, c.View,c.New,c.Edit,c.Delete,c.Authorize,c.SortOrder,c.ViewSelect,c.NewSelect,c.EditSelect,c.DeleteSelect,c.AuthorizeSelect }).OrderBy(x => x.SortOrder).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public IList GetRoleById(int roleId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                List<RoleAuthorization> lstRoleAuth = new List<RoleAuthorization>();
                // `DBHelper` gets its own connection from the tenant data; `SetContext` above
                // affects only `_context`, not this helper.
                DBHelper dbHelper = new DBHelper(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.local);
                List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>();
                parameters.Add(dbHelper.GetParameter(DBParameterLocal.RoleId, roleId));

                // `using` disposes the `DataSet` once the rows are mapped. A null result, no
                // tables or no rows all leave `lstRoleAuth` empty rather than null.
                using (DataSet roleAuthdataSet = dbHelper.GetDataSet(DBPropertyLocal.GetRoleById, parameters,
                    System.Data.CommandType.StoredProcedure))
                {
                    //get all role authorization details
                    if (roleAuthdataSet != null && roleAuthdataSet.Tables.Count > 0)
                    {
                        if (roleAuthdataSet.Tables[0].Rows.Count > 0)
                        {
                            lstRoleAuth = (from dataRow in roleAuthdataSet.Tables[0].AsEnumerable()
                                           select new RoleAuthorization()
                                           {
                                               // `Field<int>` and `Field<bool>` throw if the column
                                               // holds `DBNull`, so the stored procedure must
                                               // return values for all of these columns.
                                               RoleId = dataRow.Field<int>("RoleId"),
                                               RoleName = dataRow.Field<string>("RoleName"),
                                               RoleDescription = dataRow.Field<string>("RoleDescription"),
                                               ParentId = dataRow.Field<int>("ParentId"),
                                               RoleMenuId = dataRow.Field<int>("RoleMenuId"),
                                               RoleMenuCode = dataRow.Field<string>("RoleMenuCode"),
                                               RoleMenuDescription = dataRow.Field<string>("RoleMenuDescription"),
                                               View = dataRow.Field<bool>("View"),
                                               New = dataRow.Field<bool>("New"),
                                               Edit = dataRow.Field<bool>("Edit"),
                                               Delete = dataRow.Field<bool>("Delete"),
                                               Authorize = dataRow.Field<bool>("Authorize"),
                                               EnableView = dataRow.Field<bool>("EnableView"),
                                               EnableNew = dataRow.Field<bool>("EnableNew"),
                                               EnableEdit = dataRow.Field<bool>("EnableEdit"),
                                               EnableDelete = dataRow.Field<bool>("EnableDelete"),
                                               EnableAuthorize = dataRow.Field<bool>("EnableAuthorize"),
                                               IsSysRole = dataRow.Field<bool>("IsSysRole")
                                           }).ToList();
                        }
                    }
                }
                return lstRoleAuth;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public MstRole GetRoleOnlyById(int roleId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Returns null both for an unknown id and for a soft-deleted role.
                return _context
                .Set<MstRole>().FirstOrDefault(p => p.RoleId == roleId && p.IsDelete != true);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public int InsertRole(Dictionary<string, object> dictionary)
        {
            // The dictionary must hold `TenantCode`, `RoleData` (JSON for a `Role`) and
            // `LstRoleAuthVal` (a JSON list of `RoleAuthorization`). A missing key or bad JSON
            // throws here, before the try block.
            var tenantCode = dictionary["TenantCode"].ToString();
            //get role details
            var roleDetails = JsonConvert.DeserializeObject<Role>(dictionary["RoleData"].ToString());
            //get authorization details
            var roleAuthDetails = JsonConvert.DeserializeObject<List<RoleAuthorization>>(dictionary["LstRoleAuthVal"].ToString());
            try
            {
                SetContext(tenantCode);
                //insert into role
                MstRole role = new MstRole()
                {
                    RoleName = roleDetails.RoleName,
                    RoleDescription = roleDetails.RoleDescription,
                    CreatedOn = DateTime.UtcNow,
                    CreatedBy = roleDetails.CreatedBy,
                    IsActive = true,
                    IsDelete = false
                };

                _context.Set<MstRole>().Add(role);
                // This save has to come before the loop: EF fills `role.RoleId` from the database
                // on save, and each authorization row below needs that value.
                _context.SaveChanges();

                //insert into role authorization
                if (roleAuthDetails.Count() > 0)
                {
                    foreach (RoleAuthorization roleAuth in roleAuthDetails)
                    {
                        // The authorization row's `CreatedOn` comes from the deserialized role
                        // payload, while the role row itself was stamped with `DateTime.UtcNow`.
                        MstRoleAuthorization roleAuthorization = new MstRoleAuthorization()
                        {
                            RoleId = role.RoleId,
                            RoleMenuId = roleAuth.RoleMenuId,
                            View = roleAuth.View,
                            New = roleAuth.New,
                            Edit = roleAuth.Edit,
                            Delete = roleAuth.Delete,
                            Authorize = roleAuth.Authorize,
                            CreatedBy = roleDetails.CreatedBy,
                            CreatedOn = roleDetails.CreatedOn

                        };
                        _context.Set<MstRoleAuthorization>().Add(roleAuthorization);
                        // Each authorization row is saved on its own. If one save throws, the role
                        // and the rows saved before it stay committed.
                        _context.SaveChanges();
                    }
                }

                return role.RoleId;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Changes only the role's description and audit fields, not its name. Then, for each
        /// incoming authorization, it updates the existing row with the same `RoleId` and
        /// `RoleMenuId`; pairs without a row are skipped, not inserted.
        /// </summary>
        public int UpdateRole(Dictionary<string, object> dictionary)
        {
            var tenantCode = dictionary["TenantCode"].ToString();
            //get role details
            var roleDetails = JsonConvert.DeserializeObject<Role>(dictionary["RoleData"].ToString());
            //get authorization details
            var roleAuthDetails = JsonConvert.DeserializeObject<List<RoleAuthorization>>(dictionary["LstRoleAuthVal"].ToString());
            try
            {
                int roleAuthorizationRoleId = 0;
                SetContext(tenantCode);
                MstRole role = new MstRole();
                //update into role
                role = _context.MstRole.Where(r => r.RoleId == roleDetails.RoleId).FirstOrDefault();
                if (role != null)
                {
                    role.RoleDescription = roleDetails.RoleDescription;
                    role.ModifiedBy = roleDetails.ModifiedBy;
                    role.ModifiedOn = DateTime.UtcNow;
                  
                    _context.SaveChanges();
                }

                //update into role authorization
                foreach (RoleAuthorization roleAuth in roleAuthDetails)
                {
                    MstRoleAuthorization roleAuthorization = new MstRoleAuthorization();
                    roleAuthorization = _context.MstRoleAuthorization.Where(r => r.RoleId == roleDetails.RoleId && r.RoleMenuId == roleAuth.RoleMenuId).FirstOrDefault();
                    if (roleAuthorization != null)
                    {
                        roleAuthorization.View = roleAuth.View;
                        roleAuthorization.New = roleAuth.New;
                        roleAuthorization.Edit = roleAuth.Edit;
                        roleAuthorization.Delete = roleAuth.Delete;
                        roleAuthorization.Authorize = roleAuth.Authorize;
                        // The audit fields are copied from the role row just updated, so the role
                        // and its authorization rows share the same `ModifiedBy` and `ModifiedOn`.
                        roleAuthorization.ModifiedBy = role.ModifiedBy;
                        roleAuthorization.ModifiedOn = role.ModifiedOn;

                        roleAuthorizationRoleId = roleAuthorization.RoleId;
                    }

                    // Saves once per loop pass, even when no row matched.
                    _context.SaveChanges();
                }

                // Returns the `RoleId` of the last matched authorization row, or 0 if none
                // matched. For example, three entries with two matches return the role's id, while
                // no matches return 0 even though the role row was saved.
                return roleAuthorizationRoleId;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Soft-deletes a role and its authorization rows by setting `IsDelete`; no rows are
        /// removed.
        /// </summary>
        public void DeleteRole(int id, DateTime deletedDate, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                //SoftDelete
                //get the role record
                var entity = _context.Set<MstRole>().Find(id);
                if (entity != null)
                {

                    //update isDelete to true
                    entity.IsDelete = true;
                    entity.DeletedDate = deletedDate;
                    _context.Entry(entity).CurrentValues.SetValues(entity);
                    _context.SaveChanges();

                }
                //Soft Delete role authorization table
                var roleAuthSoftDeleteList = _context.MstRoleAuthorization.Where(x=>x.RoleId == id).ToList();
                if(roleAuthSoftDeleteList != null)
                {
                    for(int i=0; i<roleAuthSoftDeleteList.Count();i++) 
                    {
                        //update isDelete to true
                        roleAuthSoftDeleteList[i].IsDelete = true;
                        // Each row change is saved with its own `SaveChanges` call.
                        _context.SaveChanges();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public IEnumerable<MstUser> RoleMapped(int roleId)
        {
            try
            {
                // Returns a deferred query: it runs only when the caller enumerates it, outside
                // this try block, against whatever context is current at that time.
                return _context
                .Set<MstUser>().Where(p => p.RoleId == roleId && p.IsDelete == false);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public IEnumerable<MstRole> CheckDuplicateRole(string role)
        {
            try
            {
                // Name matching ignores case, and only non-deleted roles count as duplicates. Like
                // `RoleMapped`, the query is deferred until it is enumerated.
                return _context
                .Set<MstRole>().Where(p => p.RoleName.ToLower() == role.ToLower() && p.IsDelete == false);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Rights that follow from checking or unchecking one right (action) of a role menu: a right needs View on its
        /// menu and on the parent menu; taking away View takes away the other rights of the menu and of its sub-menus.
        /// DependentEnable tells whether the dependent menu has that right at all.
        /// </summary>
        public List<RoleDependentValues> GetDependantValues(string action, string roleMenuId, string tenantCode, string chk)
        {
            try
            {
                SetContext(tenantCode);
                // The order of this array matters: `Skip(1)` below drops `View`, leaving the four
                // rights that depend on it.
                string[] actions = { "View", "New", "Edit", "Delete", "Authorize" };
                int menuId = Convert.ToInt32(roleMenuId);
                bool isView = string.Equals(action, "View", StringComparison.OrdinalIgnoreCase);
                var dependents = new List<(MstRoleMenu Menu, string Action)>();
                MstRoleMenu roleMenu = _context.MstRoleMenu.FirstOrDefault(m => m.RoleMenuId == menuId);
                // `Convert.ToBoolean` accepts "true" or "false" in any case, returns false for
                // null and throws `FormatException` for any other text. Example: checking `Edit`
                // on menu 5 whose parent is 2 yields (5, `View`) and (2, `View`); checking `View`
                // yields only (2, `View`).
                if (roleMenu != null && Convert.ToBoolean(chk))
                {
                    if (!isView)
                    {
                        dependents.Add((roleMenu, "View"));
                    }
                    MstRoleMenu parent = _context.MstRoleMenu.FirstOrDefault(m => m.RoleMenuId == roleMenu.ParentId);
                    if (parent != null)
                    {
                        dependents.Add((parent, "View"));
                    }
                }
                else if (roleMenu != null && isView)
                {
                    dependents.AddRange(actions.Skip(1).Select(a => (roleMenu, a)));
                    // Only direct children are included; grandchildren are not reached.
                    foreach (MstRoleMenu child in _context.MstRoleMenu.Where(m => m.ParentId == menuId && m.IsActive).ToList())
                    {
                        dependents.AddRange(actions.Select(a => (child, a)));
                    }
                }
                // Each row repeats the incoming menu and action. `DependentSetValue` is the
                // lowercase text "true" or "false", which tells the caller which way to set the
                // dependent checkbox.
                return dependents.Select(d => new RoleDependentValues()
                {
                    RoleMenuId = roleMenuId,
                    ActionId = action,
                    ActionName = action,
                    DependentRoleMenuId = d.Menu.RoleMenuId.ToString(),
                    DependentActionId = d.Action,
                    DependentRoleActionName = d.Menu.RoleMenuDescription,
                    DependentSetValue = Convert.ToBoolean(chk).ToString().ToLower(),
                    DependentEnable = d.Action == "View" ? d.Menu.View : d.Action == "New" ? d.Menu.New : d.Action == "Edit" ? d.Menu.Edit : d.Action == "Delete" ? d.Menu.Delete : d.Menu.Authorize
                }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public MstRoleMenu GetRoleMenuId(string roleMenuCode, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Only the stored code is lowercased, so callers must pass `roleMenuCode` in
                // lowercase or nothing will match.
                return _context
                .Set<MstRoleMenu>().FirstOrDefault(p => p.RoleMenuCode.ToLower() == roleMenuCode);

            }
            catch (Exception)
            {
                throw;
            }

        }

        public string GetRoleName(int roleId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Throws `NullReferenceException` when no role has this id. There is no `IsDelete`
                // filter, so soft-deleted roles still return their names.
                return _context
                .Set<MstRole>().FirstOrDefault(p => p.RoleId == roleId).RoleName;

            }
            catch (Exception)
            {
                throw;
            }

        }

        public List<RoleAuthorization> GetRoleAuthorizationByUser(string userName, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Inner joins mean a user with no authorization rows, or rows whose menu is
                // missing, gets an empty list. Deleted users and deleted authorization rows are
                // filtered out; menu activity is not checked.
                return (from u in _context.MstUser
                        join ra in _context.MstRoleAuthorization on u.RoleId equals ra.RoleId
                        join rm in _context.MstRoleMenu on ra.RoleMenuId equals rm.RoleMenuId
                        where u.UserName == userName && !u.IsDelete && !ra.IsDelete
                        select new RoleAuthorization
                        {
                            // `RecLastUpdatedOn` uses `ModifiedOn` when it is set and otherwise
                            // falls back to `CreatedOn`.
                            RoleAuthorizationId = ra.RoleAuthorizationId,
                            RoleId = ra.RoleId,
                            RoleMenuId = ra.RoleMenuId,
                            RoleMenuCode = rm.RoleMenuCode,
                            View = ra.View,
                            New = ra.New,
                            Edit = ra.Edit,
                            Delete = ra.Delete,
                            Authorize = ra.Authorize,
                            CreatedOn = ra.CreatedOn,
                            ModifiedOn = ra.ModifiedOn,
                            RecLastUpdatedOn = ra.ModifiedOn ?? ra.CreatedOn
                        }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
