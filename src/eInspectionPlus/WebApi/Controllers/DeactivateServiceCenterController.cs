/*
 * Supports deactivating a service center: one action lists the employees mapped to it, and the
 * other performs the deactivation through DeactivateServiceCenterManager. Both require
 * authorization, take an object-valued body whose EmployeeCode and TenantCode feed the logger, and
 * log and rethrow on failure.
 */
using eInspectionPlus.Master;
using eInspectionPlus.Model.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;


namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/DeactivateServiceCenter")]
    public class DeactivateServiceCenterController : Controller
    {
        private DeactivateServiceCenterManager _deactivateServiceCenterManager;

        public DeactivateServiceCenterController(DeactivateServiceCenterManager deactivateServiceCenterManager)
        {
            _deactivateServiceCenterManager = deactivateServiceCenterManager;
        }

        /// <summary>
        /// Forwards the body to GetMappedEmployeeList, so the action name and the manager method
        /// name differ.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetMappedEmployees")]
        public List<EmployeeSCDetails> GetMappedEmployees([FromBody] Dictionary<string, object> dictionary)
        {
            // Values are objects, so a null EmployeeCode or TenantCode throws
            // NullReferenceException before the try block.
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _deactivateServiceCenterManager.GetMappedEmployeeList(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the manager's int result unchanged; its meaning is defined by the manager.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("DeactivateServiceCenter")]
        public int DeactivateServiceCenter([FromBody] Dictionary<string, object> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _deactivateServiceCenterManager.DeactivateServiceCenter(dictionary);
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
