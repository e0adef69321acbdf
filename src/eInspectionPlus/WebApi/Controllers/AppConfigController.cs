/*
 * Exposes application configuration over HTTP as a thin layer that forwards each JSON request body
 * to AppConfigManager and returns its result unchanged. Most actions first open an NLogger scope
 * keyed by the caller's employee and tenant codes, then log any exception from the manager and
 * rethrow it. TestMail is the exception to that pattern, because it reports a failure as false.
 * ClearCache is the only action that uses IDistributedCache: it drops tenant-scoped cache entries
 * and then asks the manager to clear its dictionaries for that tenant. Required keys are read with
 * the dictionary indexer, so a missing key throws KeyNotFoundException.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Master;
using eInspectionPlus.Model.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/AppConfig")]
    public class AppConfigController : Controller
    {
        /// <summary>
        /// Injected manager that does all configuration lookups and updates; every action except
        /// ClearCache's cache removals goes through it.
        /// </summary>
        private AppConfigManager _appConfigManager;
        /// <summary>
        /// Distributed cache used only by ClearCache, to evict per-tenant leave and holiday
        /// entries.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        public AppConfigController(IOptions<DefaultSetting> defaultSetting, AppConfigManager appConfigManager, IDistributedCache distributedCache)
        {
            var config = new DefaultConfig(defaultSetting);
            _appConfigManager = appConfigManager;
            _distributedCache = distributedCache;
        }

        /// <summary>
        /// Not marked [Authorize], so anonymous callers can reach it; the logger is given an empty
        /// employee code because none is expected in the body.
        /// </summary>
        [HttpPost]
        [Route("GetConfigLocalizeValues")]
        public Model.Master.CompSCAppConViewModel GetConfigLocalizeValues([FromBody] Dictionary<string, string> dictionary)
        {
            // TenantCode is read before the try block, so a body without it throws before anything
            // is logged.
            using (var nlogger = new Common.NLogger("", dictionary["TenantCode"], System.Reflection.MethodInfo.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _appConfigManager.GetConfigLocalizeValues(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    // A bare throw rethrows the same exception with its original stack trace once
                    // it has been logged.
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost]
        [Route("GetAppConfig")]
        public Model.Master.ActivityAppConfList GetAppConfig([FromBody] Dictionary<string, string> dictionary)
        {
            // The body must carry both EmployeeCode and TenantCode, or the indexer throws before
            // the try block starts.
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _appConfigManager.GetAllAppConfig(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }
        /// <summary>
        /// The body is Dictionary&lt;string, object&gt;, so the codes need ToString; a key that is
        /// present but null throws NullReferenceException rather than KeyNotFoundException.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateAppSettings")]
        public Data.Local.Models.MstCompanyAndServiceCenterDetail UpdateAppSettings([FromBody] Dictionary<string, object> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _appConfigManager.UpdateAppSettings(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }
        /// <summary>
        /// Bound to HTTP PUT rather than POST like its neighbours, and returns the configuration
        /// list the manager hands back after editing.
        /// </summary>
        [Authorize]
        [HttpPut("{appConfig}")]
        [Route("Edit")]
        public IList<Model.Master.ApplicationConfiguration> Edit([FromBody] Dictionary<string, object> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _appConfigManager.Edit(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }
        /// <summary>
        /// Unlike the other actions, a failure here is logged and turned into a false return
        /// instead of an exception, so clients only see true or false.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("TestMail")]
        public bool TestMail([FromBody] Dictionary<string, string> dictionary)
        {
            // Copies the body so that Password and ClientSecretKey can be masked as *** for
            // logging while the unmasked values still reach the manager.
            var logDictionary = new Dictionary<string, string>(dictionary);
            if (logDictionary.ContainsKey("Password"))
                logDictionary["Password"] = "***";
            if (logDictionary.ContainsKey("ClientSecretKey"))
                logDictionary["ClientSecretKey"] = "***";
            // EmployeeCode and TenantCode are read outside the try block, so if either is missing
            // the exception escapes instead of producing false.
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), logDictionary))
            {
                try
                {
                    // All twelve keys are read inside the try block, so a body missing any of
                    // them, such as ClientId, is logged and yields false.
                    return _appConfigManager.TestMail(dictionary["TenantCode"].ToString(), dictionary["isSSL"].ToString(), dictionary["From"].ToString(), dictionary["UserName"].ToString(), dictionary["Password"].ToString(), dictionary["EmailId"].ToString(), dictionary["Host"].ToString(), dictionary["Port"].ToString(), dictionary["ISSMTPAuth"],dictionary["ClientId"], dictionary["tenantId"], dictionary ["ClientSecretKey"]);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    return false;
                }
            }
        }
     
        /// <summary>
        /// Requires authorization but logs with an empty employee code, and it needs both
        /// TenantCode and LanguageCode in the body.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetIntroScreens")]
        public Model.Master.IntroductionList GetIntroScreens([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger("", dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _appConfigManager.GetIntroductionScreens(dictionary["TenantCode"], dictionary["LanguageCode"]);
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
        [Route("GetJobCode")]
        public List<Model.Master.JobCodeDetails> GetJobCode([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // Prefix and CompName are passed to the manager as given, and a missing key
                    // makes this action throw.
                    return _appConfigManager.GetJobCode(dictionary["TenantCode"], dictionary["Prefix"],dictionary["CompName"]);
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
        [Route("UpdateSOKeys")]
        public string UpdateSOKeys([FromBody] Dictionary<string, object> dictionary)
        {
            // The object-valued body is forwarded to the manager whole, and the manager's string
            // result is returned as the response.
            using (var nlogger = new Common.NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _appConfigManager.UpdateSOKeys(dictionary);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Route UploadAppImages maps to AddImage, which forwards the model's EmployeeImages
        /// together with the user and tenant; it returns the manager's Int32 result.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UploadAppImages")]
        public Int32 AddImage([FromBody] Model.Request.ImageRequestModel model)
        {
            using (var nlogger = new Common.NLogger(model.EmployeeCode, model.TenantCode, System.Reflection.MethodBase.GetCurrentMethod(), model))
            {
                try
                {
                    return _appConfigManager.UploadAppImage(model.EmployeeImages, model.User, model.TenantCode);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }
        /// <summary>
        /// Open to anonymous callers; all three keys TenantCode, IsActive and AppPlatform are
        /// required strings.
        /// </summary>
        [HttpPost]
        [Route("GetAppVersions")]
        public Model.Common.AppVersionsList GetAppVersions([FromBody] Dictionary<string, string> dictionary)
        {
            using (var nlogger = new Common.NLogger("", dictionary["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _appConfigManager.GetAppVersions(dictionary["TenantCode"], dictionary["IsActive"], dictionary["AppPlatform"]);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }
        /// <summary>
        /// No logger scope and no [Authorize]; the catch only rethrows, so exceptions propagate
        /// exactly as if there were no try block.
        /// </summary>
        [HttpPost]
        [Route("GetAppConfigOnLogin")]
        public List<Model.Master.ApplicationConfiguration> GetAppConfigOnLogin([FromBody] Dictionary<string, string> reqDictionary)
        {            
            try
            {
                return _appConfigManager.GetAppConfigOnLogin(reqDictionary["TenantCode"], reqDictionary["CurrentUser"]);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns nothing, so clients learn of a failure only from the exception status.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ClearCache")]
        public void ClearCache([FromBody] Dictionary<string, string> request)
        {
            try
            {
                if (request.ContainsKey("CallFrom"))
                {
                    // Cache entries are evicted only when CallFrom equals eetsettings, and only
                    // then is a Company key required in the body.
                    if(request["CallFrom"] == "eetsettings")
                    {
                        // Keys are built by plain concatenation, e.g. TenantCode T1 and Company C1
                        // give EmpLeavesT1C1 and OrgHolidaysT1C1.
                        _distributedCache.Remove("EmpLeaves" + request["TenantCode"] + request["Company"]);
                        _distributedCache.Remove("OrgHolidays" + request["TenantCode"] + request["Company"]);
                    }
                }
                // Runs on every call, whether or not the branch above matched, and so TenantCode
                // is always required.
                _appConfigManager.ClearDictionaries(request["TenantCode"]);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
