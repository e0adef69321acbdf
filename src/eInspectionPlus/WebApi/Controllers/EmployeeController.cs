/*
 * Gives authorized callers shift and employee-code lookups through EmployeeManager. Each action
 * opens an NLogger scope from EmployeeCode and TenantCode, calls the manager, and logs and
 * rethrows any exception.
 */
using eInspectionPlus.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace eInspectionPlus.WebApi.Controllers
{
    /// <summary>
    /// The class-level attribute already requires authorization for every action, so the per-action
    /// attributes add nothing further.
    /// </summary>
    [Authorize]
    [Produces("application/json")]
    [Route("api/Employee")]
    public class EmployeeController : Controller
    {
        private EmployeeManager _employeeManager;

        public EmployeeController(EmployeeManager employeeManager)
        {
            _employeeManager = employeeManager;
        }

        [Authorize]
        [HttpPost]
        [Route("GetShifts")]
        public List<Model.Master.Shifts> GetShifts([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // The whole body is forwarded, so the manager picks the keys it needs for the
                    // shift query.
                    return _employeeManager.GetShifts(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Needs TenantCode, Prefix and CompName in the body; any missing key throws
        /// KeyNotFoundException, which is logged and rethrown.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetEmpCode")]
        public List<Model.Master.EmployeeDetails> GetEmpCode([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _employeeManager.GetEmpCode(dictionary["TenantCode"], dictionary["Prefix"], dictionary["CompName"]);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }
    }
}
