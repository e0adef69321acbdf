/*
 * Lists and maintains authorized-app records for a tenant through AuthorizedAppsManager. Every
 * action requires authorization and wraps the manager call in an NLogger scope that logs and
 * rethrows. GetAuthorizedAppsList, Add, Edit and Delete forward the raw body dictionary. Save and
 * Update first turn a JSON string inside the body into an AuthorizedApps object and take the
 * logging codes from that object.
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
    [Route("api/AuthorizedApps")]
    public class AuthorizedAppsController : Controller
    {
        /// <summary>
        /// Single manager instance injected per controller that handles every read and write here.
        /// </summary>
        private AuthorizedAppsManager _objAuthorizedAppsManager;

        public AuthorizedAppsController(AuthorizedAppsManager objAuthorizedAppsManager)
        {
            _objAuthorizedAppsManager = objAuthorizedAppsManager;
        }

        /// <summary>
        /// The body is object-valued, so EmployeeCode and TenantCode must be present and non-null
        /// for the ToString calls to succeed.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAuthorizedAppsList")]
        public List<AuthorizedApps> GetAuthorizedAppsList([FromBody] Dictionary<string, object> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _objAuthorizedAppsManager.GetAuthorizedAppsList(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Forwards the string dictionary whole; which fields Add needs is decided by the manager.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Add")]
        public AuthorizedApps Add([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _objAuthorizedAppsManager.Add(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }


        /// <summary>
        /// The body carries the record as a JSON string under the key AuthorizedApps, not as a
        /// nested object.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Save")]
        public AuthorizedApps Save([FromBody] Dictionary<string, string> reqDictionary)
        {
            // Deserialization runs before the logger exists, so malformed JSON or a missing key
            // throws without being logged here; a JSON value of null leaves reqData null and the
            // next line throws.
            var reqData = Newtonsoft.Json.JsonConvert.DeserializeObject<AuthorizedApps>(reqDictionary["AuthorizedApps"].ToString());

            // The codes come from the deserialized record, so the record itself must carry
            // EmployeeCode and TenantCode.
            using (var nlogger = new Common.NLogger(reqData.EmployeeCode, reqData.TenantCode, System.Reflection.MethodBase.GetCurrentMethod(), reqData))
            {
                try
                {
                    return _objAuthorizedAppsManager.Save(reqData);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Posts a string dictionary to the manager and returns the AuthorizedApps it produces.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Edit")]
        public AuthorizedApps Edit([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _objAuthorizedAppsManager.Edit(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost]
        [Route("Update")]
        public AuthorizedApps Update([FromBody] Dictionary<string,string> reqDictionary)
        {            
            // Same parsing as Save: the record arrives as a JSON string under AuthorizedApps and
            // is parsed before any logging.
            var reqData = Newtonsoft.Json.JsonConvert.DeserializeObject<AuthorizedApps>(reqDictionary["AuthorizedApps"].ToString());

            using (var nlogger = new Common.NLogger(reqData.EmployeeCode, reqData.TenantCode, System.Reflection.MethodBase.GetCurrentMethod(), reqData))
            {
                try
                {
                    return _objAuthorizedAppsManager.Update(reqData);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns no content on success; a failure reaches the client only as the rethrown
        /// exception.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Delete")]
        public void Delete([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    _objAuthorizedAppsManager.Delete(dictionary);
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
