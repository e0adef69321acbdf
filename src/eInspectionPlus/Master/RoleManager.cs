/*
 * Manages a tenant's roles. Listing goes through the injected generic repository, which handles
 * sorting, filtering and paging. Every other operation builds a new LocalRepository on each call,
 * using the tenant code passed to ConnectionSetting.SetContext. The only shared state is the
 * injected repository and the single ConnectionSetting instance. Each catch block uses a bare
 * throw, which rethrows the exception unchanged.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Master;
using System.Collections;
using System.ComponentModel;
using System.Linq.Expressions;

namespace eInspectionPlus.Master
{
    public class RoleManager
    {
        private GenericRepository<MstRole> _repoRole;
        /// <summary>
        /// One ConnectionSetting is reused by every method; each call passes its own tenant code to
        /// SetContext.
        /// </summary>
        private ConnectionSetting cs = new ConnectionSetting();
        
        public RoleManager(GenericRepository<MstRole> repoRole)
        {
            try
            {
                _repoRole = repoRole;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds a sort expression and a where expression, fetches one page, then copies each
        /// MstRole into a Role. For example, sortBy " RoleName " with sortOrder "ASC" trims and
        /// lowercases to "rolename" and "asc", so results sort ascending by RoleName.
        /// </summary>
        public List<Role> GetAllRole(string tenantCode,int pageNumber, int pageSize, string filter,string sortBy,string sortOrder,bool isSuperAdmin)
        {
            try
            {

                List<Role> roleList = new List<Role>();
                List<MstRole> roleDataList = new List<MstRole>();

                // CreatedOn descending is the default and is kept when sortBy matches none of the
                // branches below.
                SortExpression<MstRole> sortExpression = new SortExpression<MstRole>(p => p.CreatedOn, ListSortDirection.Descending);

                if (sortBy == null || sortBy == "") 
                {
                    sortExpression = new SortExpression<MstRole>(p => p.CreatedOn, ListSortDirection.Descending);
                }
                else if(sortBy.Trim().ToLower() == "rolename")
                {
                    // Any sortOrder other than "asc" gives descending; a null sortOrder with a
                    // matched sortBy throws here.
                    if(sortOrder.Trim().ToLower() == "asc")
                    {
                        sortExpression = new SortExpression<MstRole>(p => p.RoleName, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortExpression = new SortExpression<MstRole>(p => p.RoleName, ListSortDirection.Descending);
                    }

                }
                else if (sortBy.Trim().ToLower() == "roledescription")
                {
                   if(sortOrder.Trim().ToLower()== "asc")
                    {
                        sortExpression = new SortExpression<MstRole>(p => p.RoleDescription, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortExpression = new SortExpression<MstRole>(p => p.RoleDescription, ListSortDirection.Descending);
                    }
                }
                else if (sortBy.Trim().ToLower() == "createdon")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sortExpression = new SortExpression<MstRole>(p => p.CreatedOn, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortExpression = new SortExpression<MstRole>(p => p.CreatedOn, ListSortDirection.Descending);
                    }
                }
                else if (sortBy.ToLower() == "modifiedon")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sortExpression = new SortExpression<MstRole>(p => p.ModifiedOn, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortExpression = new SortExpression<MstRole>(p => p.ModifiedOn, ListSortDirection.Descending);
                    }
                }
                Expression<Func<MstRole, bool>> expressionWhere;
                // Only a null filter takes this branch; an empty string goes to the Contains
                // branch.
                if (filter==null)
                {
                    // Deleted roles are always excluded; non-super-admins also see only roles with
                    // RoleId above zero.
                    expressionWhere = u => u.IsDelete == false && (isSuperAdmin ? true : u.RoleId > 0);
                }
                else
                {
                    expressionWhere = u => (u.RoleName.Contains(filter) || u.RoleDescription.Contains(filter)) && u.IsDelete == false && (isSuperAdmin ? true : u.RoleId > 0);
                }

                int totalCount;
                // The repository sets totalCount through the out parameter; pageNumber and
                // pageSize are passed through unchanged.
                roleDataList = _repoRole.Get(tenantCode, sortExpression, out totalCount, expressionWhere, pageNumber, pageSize).ToList();
                foreach(MstRole roleData in roleDataList)
                {
                    // Every Role on the page carries the same TotalCount, so callers can read the
                    // overall count from any row; an empty page returns an empty list with no
                    // count.
                    Role role = new Role()
                    {
                        RoleId = roleData.RoleId,
                        RoleName = roleData.RoleName,
                        RoleDescription = roleData.RoleDescription,
                        CreatedBy = roleData.CreatedBy,
                        CreatedOn = roleData.CreatedOn,
                        ModifiedBy = roleData.ModifiedBy,
                        ModifiedOn = roleData.ModifiedOn,
                        TotalCount = totalCount,
                        IsSysRole=roleData.IsSysRole
                    };

                    roleList.Add(role);
                }

                return roleList;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Read-only: returns the tenant's active role menus as a non-generic IList.
        /// </summary>
        public IList Add(string tenantCode)
        {
            try
            {
                return new LocalRepository(cs.SetContext(tenantCode))
                    .GetActiveRoleMenus(tenantCode);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Read-only: returns the LocalRepository result for roleId as a non-generic IList.
        /// </summary>
        public IList Edit(int roleId,string tenantCode)
        {
            try
            {
                return new LocalRepository(cs.SetContext(tenantCode)).GetRoleById(roleId, tenantCode);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// The dictionary must contain "TenantCode", or KeyNotFoundException is thrown. The whole
        /// dictionary, tenant key included, goes to InsertRole, whose int result is returned as is.
        /// </summary>
        public int Save(Dictionary<string,object> dictionary)
        {
            try
            {
                var tenantCode = dictionary["TenantCode"].ToString();

                return new LocalRepository(cs.SetContext(tenantCode))
                    .InsertRole(dictionary);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Same contract as Save, but the dictionary goes to UpdateRole.
        /// </summary>
        public int Update(Dictionary<string, object> dictionary)
        {
            try
            {
                var tenantCode = dictionary["TenantCode"].ToString();

                return new LocalRepository(cs.SetContext(tenantCode))
                    .UpdateRole(dictionary);
            }
            catch (Exception ex)
            {
                throw;
            }       
        }
        /// <summary>
        /// Returns false and deletes nothing if the role has any mappings; otherwise deletes it and
        /// returns true.
        /// </summary>
        public bool Delete(int roleId,string tenantCode)
        {
            try
            {
                var repo = new LocalRepository(cs.SetContext(tenantCode));
                // The mapping check runs on the same repository instance as the delete below.
                var refernces= repo
                         .RoleMapped(roleId);
                // A null result is treated the same as having no mappings.
                if (refernces != null)
                {
                    if (refernces.Count() > 0)
                    {
                        return false;
                    }
                }
                // The modification time is taken in UTC at the moment of deletion.
                var modifiedOn = DateTime.UtcNow;

                repo.DeleteRole(roleId, modifiedOn,tenantCode);

                return true;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// The dictionary needs the keys "TenantCode", "Action", "RoleMenuId" and "Chk"; a missing
        /// key throws KeyNotFoundException before any lookup. The tenant code is used both to build
        /// the context and as a query argument.
        /// </summary>
        public List<RoleDependentValues> GetDependantValues(Dictionary<string,string> dictionary)
        {
            try
            {
                return new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()))
                    .GetDependantValues(dictionary["Action"].ToString(), dictionary["RoleMenuId"].ToString(), dictionary["TenantCode"].ToString(),dictionary["Chk"].ToString());
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Needs the keys "TenantCode" and "Role". Returns true only when the lookup yields at
        /// least one match; a null or empty result gives false.
        /// </summary>
        public bool CheckDuplicateRole(Dictionary<string, string> dictionary)
        {
            try
            {
                var result = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString())).CheckDuplicateRole(dictionary["Role"].ToString());
                if (result != null)
                {
                    if (result.Count() > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
