/*
 * Answers company and service-center queries scoped to a user by forwarding the body dictionary to
 * ComServCentrManager. Every action requires authorization, needs EmployeeCode and TenantCode for
 * its logger scope, and rethrows any manager exception after logging it. The actions differ only
 * in which manager method runs and in the shape of the result.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Master;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using System;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/ComServCentr")]
    public class CompanyServiceCenterController : Controller
    {
        /// <summary>
        /// Injected manager that every action calls with the full request dictionary.
        /// </summary>
        private ComServCentrManager _comServCentrManager;

        public CompanyServiceCenterController(IOptions<DefaultSetting> defaultSetting, ComServCentrManager compServCentrManager)
        {
            var config = new DefaultConfig(defaultSetting);
            _comServCentrManager = compServCentrManager;
        }

        /// <summary>
        /// Returns the companies the manager finds for the request, and any filtering keys beyond
        /// the two codes are read by the manager.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCompanyByUser")]
        public List<Company> GetCompanyByUser([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _comServCentrManager.GetCompanyByUser(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }
        

        /// <summary>
        /// Has the same route name as an action in CommonController but a different route prefix,
        /// and it calls ComServCentrManager instead.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetServiceCenterList")]
        public List<ServiceCenter> GetServiceCenterList([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _comServCentrManager.GetServiceCenterList(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Forwards the body to the manager's per-user service-center lookup and returns its list.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetServiceCentersByUser")]
        public List<ServiceCenter> GetServiceCentersByUser([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _comServCentrManager.GetServiceCentersByUser(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns a single CompSCAppConViewModel rather than a list, built by the manager from the
        /// request.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDefaultCompSerCenterUser")]
        public CompSCAppConViewModel GetDefaultCompSerCenterUser([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _comServCentrManager.GetDefaultCompSerCenterUser(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns a ServiceCenterList wrapper type rather than a plain List&lt;ServiceCenter&gt;.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSCByUser")]
        public Model.Application.ServiceCenterList GetSCByUser([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _comServCentrManager.GetSCByUser(dictionary);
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
