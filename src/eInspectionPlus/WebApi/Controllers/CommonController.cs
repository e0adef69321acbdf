/*
 * Serves company and service-center lists through CommonManager for authorized callers. Both
 * actions use the same pattern: open an NLogger scope from EmployeeCode and TenantCode, call the
 * manager, and log and rethrow on failure.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Model.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/Common")]
    public class CommonController : Controller
    {
        private CommonManager _commonManager;
        public CommonController(CommonManager commonManager)
        {
            _commonManager = commonManager;
        }

        /// <summary>
        /// Only TenantCode is passed to the manager, but EmployeeCode must still be present for the
        /// logger.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("getCompanyList")]
        public List<Company> GetCompanyList([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _commonManager.GetCompanyList(dictionary["TenantCode"]);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Unlike GetCompanyList, the whole body is forwarded, so the manager decides which filter
        /// keys it reads.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("getServiceCenterList")]
        public List<ServiceCenter> GetServiceCenterList([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _commonManager.GetServiceCenterList(dictionary);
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
