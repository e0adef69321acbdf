/*
 * Exposes role administration under api/Role: paged listing, add, save, edit, update, delete,
 * duplicate checks, dependent values and role authorizations. Every action wraps its call in an
 * NLogger scope keyed by EmployeeCode and TenantCode that logs and rethrows failures. Role data
 * goes through the injected RoleManager, while the RoleAuthorization action alone uses
 * RoleAuthorizationManager. Inputs arrive in one of three forms: a typed MasterRequest, string
 * dictionaries whose values some actions convert to numbers, or object dictionaries passed whole
 * to the manager.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Master;
using eInspectionPlus.Model.Admin;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/Role")]
    public class RoleController : Controller
    {
        private readonly RoleManager _roleManager;
        private readonly RoleAuthorizationManager _roleAuthManager;

        /// <summary>
        /// Both managers are injected here and kept for the lifetime of the instance.
        /// </summary>
        public RoleController(IOptions<DefaultSetting> defaultSetting, RoleManager roleManager, RoleAuthorizationManager roleAuthManager)
        {
            DefaultConfig moduleSetting = new DefaultConfig(defaultSetting);
            _roleManager = roleManager;
            _roleAuthManager = roleAuthManager;
        }


        [Authorize]
        [HttpPost("GetRoles")]
        public List<Role> GetRoles([FromBody] MasterRequest req)
        {
            using (NLogger Logger = new NLogger(req.EmployeeCode, req.TenantCode, MethodBase.GetCurrentMethod(), req))
            {
                try {

                    // Paging, search and sort values pass straight through from the request.
                    // IsSuperAdmin goes through Convert.ToBoolean, where a null value becomes
                    // false and a string must read true or false in any case. Any other string
                    // throws a FormatException inside the try, where it is logged.
                    return _roleManager.GetAllRole(req.TenantCode, req.PageIndex, req.PageSize,
                        req.SearchCriteria, req.Sorting, req.SortOrder, Convert.ToBoolean(req.IsSuperAdmin));
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("Add")]
        public IList Add([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try {
                    // Only TenantCode is passed. The untyped IList that comes back is serialized
                    // as a JSON array.
                    return _roleManager.Add(dictionary["TenantCode"]);
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }

        }

        [Authorize]
        [HttpPost("Save")]
        public int Save([FromBody] Dictionary<string, object> dictionary)
        {
            // Save and Update take object-valued bodies and pass them on whole, so their
            // EmployeeCode and TenantCode need ToString. A JSON null in either key throws before
            // logging starts.
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), MethodBase.GetCurrentMethod(), dictionary))
            {
                try {

                    return _roleManager.Save(dictionary);
                }
                catch(Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("Edit")]
        public IList Edit([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // RoleId is converted with Convert.ToInt32, so "12" gives 12, a null string
                    // gives 0, and text such as "abc" throws FormatException. These conversion
                    // failures happen inside the try and are logged.
                    return _roleManager.Edit(Convert.ToInt32(dictionary["RoleId"]), dictionary["TenantCode"]);
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("Update")]
        public int Update([FromBody] Dictionary<string, object> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _roleManager.Update(dictionary);
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("Delete")]
        public bool Delete([FromBody]Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // Uses the same RoleId conversion as Edit, so a null RoleId yields role 0
                    // rather than an error.
                    return _roleManager.Delete(Convert.ToInt32(dictionary["RoleId"]), dictionary["TenantCode"]);
                }
                catch (Exception ex)
                {
                        Logger.logError(ex);
                        throw;
                }
            }
        }

        [Authorize]
        [HttpPost("GetDependantValues")]
        public List<RoleDependentValues> GetDependantValues([FromBody]Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _roleManager.GetDependantValues(dictionary);
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("CheckDuplicateRole")]
        public bool CheckDuplicateRole([FromBody]Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // The whole dictionary goes to the manager, which decides which keys identify
                    // a duplicate. The bool result is returned unchanged.
                    return _roleManager.CheckDuplicateRole(dictionary);

                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The route is RoleAuthorization while the method is named GetRoleAuthorization, so
        /// clients call api/Role/RoleAuthorization.
        /// </summary>
        [Authorize]
        [HttpPost("RoleAuthorization")]
        public List<RoleAuthorization> GetRoleAuthorization([FromBody]Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                       // Served by RoleAuthorizationManager rather than RoleManager, with the full
                       // dictionary forwarded.
                       return _roleAuthManager.GetRoleAuthorizations(dictionary);
                }
                catch (Exception ex)
                {
                        Logger.logError(ex);
                        throw;
                }
            }
        }
    }
}
