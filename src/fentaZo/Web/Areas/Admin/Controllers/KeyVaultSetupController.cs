/*
 * Admin pages for viewing and saving a tenant's key vault connection settings. Each action reads
 * the signed-in user from the "InspUser" session JSON, wraps the tenant code and user name in a
 * JSON payload and posts it through RestClient to a KeyVaultConfig API endpoint. Index loads the
 * current settings and prepares localized script messages for the view. Save and Update send the
 * edited settings, then call RefreshSettings, which asks the API to clear its cache, removes the
 * tenant's distributed-cache entry and reloads the settings. A reply of 1 from the save or update
 * call is treated as success.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Model;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Web.Areas.Admin.Controllers;
using eInspectionPlus.Web.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace fentaZo.Web.Areas.Admin.Controllers
{
    /// <summary>
    /// Runs the session-timeout filter, resolved from the service container, before each action,
    /// and places the controller in the Admin area for routing.
    /// </summary>
    [ServiceFilter(typeof(SessionTimeoutAttribute))]
    [Area("Admin")]
    public class KeyVaultSetupController : Controller
    {
        /// <summary>
        /// Static field assigned on each construction; RefreshSettings and SetJavascriptMessages
        /// read the session through it rather than through the controller's HttpContext.
        /// </summary>
        private static IHttpContextAccessor _httpContextAccessor;
        private readonly GlobalLocalization glob;
        private readonly Microsoft.Extensions.Caching.Distributed.IDistributedCache _distributedCache;
        private readonly UserCacheManager _userCacheManager;
        AppConfigController _appConfigController;
        Microsoft.AspNetCore.Hosting.IHostingEnvironment _environment;

        /// <summary>
        /// Helpers are built here from the injected accessor and distributed cache; the
        /// AppConfigController instance is used only by RefreshSettings to reload settings after
        /// the cache entry is removed.
        /// </summary>
        public KeyVaultSetupController(IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Caching.Distributed.IDistributedCache distributedCache, Microsoft.AspNetCore.Hosting.IHostingEnvironment environment)
        {
            _httpContextAccessor = httpContextAccessor;
            glob = new GlobalLocalization(_httpContextAccessor, distributedCache);
            _distributedCache = distributedCache;
            _userCacheManager = new UserCacheManager(_httpContextAccessor, _distributedCache);
            _environment = environment;
            _appConfigController = new AppConfigController(httpContextAccessor, _distributedCache);
        }

        public IActionResult Index()
        {
            KeyVaultInfo keyVaultInfo = new KeyVaultInfo();
            // The signed-in user is kept in session as JSON under "InspUser", and each method
            // below reads it the same way.
            string data = HttpContext.Session.GetString("InspUser");

            User User = JsonConvert.DeserializeObject<User>(data);
            using (NLogger logger = new NLogger(User.EmployeeCode, User.TenantCode, System.Reflection.MethodBase.GetCurrentMethod()))
            {
                try
                {
                    // Access rights for the "KeyVaultSetup" screen go to the view; SingleOrDefault
                    // yields null when no entry exists and throws if there is more than one.
                    ViewData["roleAuth"] = _userCacheManager.GetUserAccessDetails("KeyVaultSetup").SingleOrDefault();

                    if (User != null)
                    {
                        // The lookup payload carries only the tenant code and user name, e.g.
                        // {"TenantCode":"T1","CurrentUser":"u1"}.
                        Dictionary<string, string> keyVaultConfigParams = new Dictionary<string, string>();
                        string strJSON = string.Empty;
                        keyVaultConfigParams.Add("TenantCode", User.TenantCode);
                        keyVaultConfigParams.Add("CurrentUser", User.UserName);
                        strJSON = JsonConvert.SerializeObject(keyVaultConfigParams);

                        RestClient restClient = new RestClient(_httpContextAccessor);
                        string result = restClient.MakeRequestPost(strJSON, "api/KeyVaultConfig/GetKeyVaultConfig");
                        // The API's JSON reply becomes the view model; if the user is null, the
                        // view gets the empty instance created above.
                        keyVaultInfo = JsonConvert.DeserializeObject<KeyVaultInfo>(result);

                        // Runs only when settings were loaded for a user, so the script messages
                        // exist only on that path.
                        SetJavascriptMessages();
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            return View(keyVaultInfo);
        }

        /// <summary>
        /// Posted edit of existing settings; it matches Save except for the API endpoint and the
        /// callFrom value passed to RefreshSettings.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Update(KeyVaultInfo keyVaultInfo)
        {
            // Nothing is sent unless the model is present and URL, client ID, tenant ID and client
            // secret are all non-null (empty strings pass); otherwise the action returns an empty
            // KeyVaultInfo as JSON instead of redirecting.
            if (keyVaultInfo != null)
            {
                //save settings in key vault

                if (keyVaultInfo.KeyVaultURL != null && keyVaultInfo.ClientID != null &&
                                keyVaultInfo.TenantID != null && keyVaultInfo.ClientSecret != null)
                {
                    string data = HttpContext.Session.GetString("InspUser");
                    User User = JsonConvert.DeserializeObject<User>(data);
                    using (NLogger logger = new NLogger(User.EmployeeCode, User.TenantCode, System.Reflection.MethodBase.GetCurrentMethod()))
                    {
                        try
                        {
                            Dictionary<string, object> keyVaultConfigParams = new Dictionary<string, object>();
                            string strJSON = string.Empty;
                            keyVaultConfigParams.Add("TenantCode", User.TenantCode);
                            keyVaultConfigParams.Add("CurrentUser", User.UserName);
                            // The settings object is serialized on its own and added as a string,
                            // so the outer payload carries KeyVaultInfo as escaped JSON text
                            // rather than as a nested object.
                            keyVaultConfigParams.Add("KeyVaultInfo", JsonConvert.SerializeObject(keyVaultInfo));
                            strJSON = JsonConvert.SerializeObject(keyVaultConfigParams);

                            RestClient restClient = new RestClient(_httpContextAccessor);
                            string result = restClient.MakeRequestPost(strJSON, "api/KeyVaultConfig/UpdateKeyVaultConfig/");
                            // The reply is read as a bare integer; any value other than 1 skips
                            // the success message and the session flag without raising an error.
                            int status = JsonConvert.DeserializeObject<int>(result);
                            if (status == 1)
                            {
                                TempData["successMsg"] = glob.GetCultureValue("DataSaveMsg");
                                // Stores the EnableKeyVault value as lower-case text, so a bool
                                // becomes "true" or "false" rather than "True" or "False".
                                HttpContext.Session.SetString("IsKeyVaultEnabled", keyVaultInfo.EnableKeyVault.ToString().ToLower());
                            }
                            // The cache refresh runs whatever the status was; the non-empty
                            // callFrom keeps RefreshSettings from setting its own RefreshMsg
                            // notice.
                            RefreshSettings("update");
                        }
                        catch (Exception ex)
                        {
                            logger.logError(ex);
                            throw;
                        }
                    }
                    // Sends the browser back to Index, which reloads the settings from the API and
                    // can show the TempData message.
                    return RedirectToAction("Index");
                }
            }
            return Json(new KeyVaultInfo());

        }

        /// <summary>
        /// Posted creation of settings; same checks, payload and status handling as Update, but it
        /// posts to SaveKeyVaultConfig and passes "save" to RefreshSettings.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Save(KeyVaultInfo keyVaultInfo)
        {
            if (keyVaultInfo != null)
            {
                //save settings in key vault

                if (keyVaultInfo.KeyVaultURL != null && keyVaultInfo.ClientID != null &&
                                keyVaultInfo.TenantID != null && keyVaultInfo.ClientSecret != null)
                {
                    string data = HttpContext.Session.GetString("InspUser");
                    User User = JsonConvert.DeserializeObject<User>(data);
                    using (NLogger logger = new NLogger(User.EmployeeCode, User.TenantCode, System.Reflection.MethodBase.GetCurrentMethod()))
                    {
                        try
                        {
                            Dictionary<string, object> keyVaultConfigParams = new Dictionary<string, object>();
                            string strJSON = string.Empty;
                            keyVaultConfigParams.Add("TenantCode", User.TenantCode);
                            keyVaultConfigParams.Add("CurrentUser", User.UserName);
                            keyVaultConfigParams.Add("KeyVaultInfo", JsonConvert.SerializeObject(keyVaultInfo));
                            strJSON = JsonConvert.SerializeObject(keyVaultConfigParams);

                            RestClient restClient = new RestClient(_httpContextAccessor);
                            string result = restClient.MakeRequestPost(strJSON, "api/KeyVaultConfig/SaveKeyVaultConfig/");
                            int status = JsonConvert.DeserializeObject<int>(result);
                            if(status == 1)
                            {
                                TempData["successMsg"] = glob.GetCultureValue("DataSaveMsg");
                                HttpContext.Session.SetString("IsKeyVaultEnabled", keyVaultInfo.EnableKeyVault.ToString().ToLower());
                            }
                            RefreshSettings("save");
                        }
                        catch (Exception ex)
                        {
                            logger.logError(ex);
                            throw;
                        }
                    }
                    return RedirectToAction("Index");
                }
            }
            // Reached when the model or one of the four required fields is missing.
            return Json(new KeyVaultInfo());
        }

        /// <summary>
        /// Serves both as an action and as a helper: a direct request with no callFrom sets the
        /// cache-refreshed notice, while Save and Update pass "save" or "update" to suppress it.
        /// With no user in session it only redirects.
        /// </summary>
        public IActionResult RefreshSettings(string callFrom)
        {
            string data = _httpContextAccessor.HttpContext.Session.GetString("InspUser");
            if (data != null)
            {
                // refresh the cache  
                User User = JsonConvert.DeserializeObject<User>(data);
                using (NLogger logger = new NLogger(User.EmployeeCode, User.TenantCode, System.Reflection.MethodBase.GetCurrentMethod(), callFrom))
                {
                    try
                    {
                        string tenantCode = User.TenantCode;
                        string currentUser = User.UserName;

                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add("TenantCode", tenantCode);
                        parameters.Add("CurrentUser", currentUser);
                        // The CallFrom sent to the API is fixed to "keyvaultsetup"; the callFrom
                        // argument only goes to the logger and the notice check below.
                        parameters.Add("CallFrom", "keyvaultsetup");

                        string strJSON = JsonConvert.SerializeObject(parameters);
                        RestClient restClient = new RestClient(_httpContextAccessor);
                        // After this API call the tenant's distributed-cache entry is removed
                        // before GetAppSetting runs; its key is "AppSettings" plus the tenant
                        // code, e.g. "AppSettingsT1".
                        string result = restClient.MakeRequestPost(strJSON, "api/AppConfig/ClearCache/");
                        //Also refresh the cache of app config settings
                        _distributedCache.Remove("AppSettings" + User.TenantCode);
                        //repopulate the cache
                        List<ApplicationConfiguration> settings = _appConfigController.GetAppSetting();
                        // A null or empty callFrom means a direct request, which is the only case
                        // that sets RefreshMsg.
                        if (string.IsNullOrEmpty(callFrom))
                        {
                            TempData["RefreshMsg"] = glob.GetCultureValue("CacheRefreshedSuccessfully");
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.logError(ex);
                        throw;
                    }
                }
            }
            return RedirectToAction("Index");

        }

        /// <summary>
        /// Builds an inline script that defines four global JavaScript variables holding localized
        /// empty-field messages, and hands it to the view through ViewData["JavascriptMsg"].
        /// </summary>
        public void SetJavascriptMessages()
        {
            string data = _httpContextAccessor.HttpContext.Session.GetString("InspUser");
            
            if (data != null)
            {
                User User = JsonConvert.DeserializeObject<User>(data);
                using(NLogger logger = new NLogger(User.EmployeeCode, User.TenantCode, System.Reflection.MethodBase.GetCurrentMethod()))
                {
                    try
                    {
                        StringBuilder sb = new StringBuilder();
                        // Each entry becomes a statement such as KeyVaultURLEmptyMsg="..."; the
                        // localized text is placed between the double quotes as returned.
                        sb.Append("KeyVaultURLEmptyMsg" + "=\"" + glob.GetCultureValue("KeyVaultURLEmptyMsg") + "\";");
                        sb.Append("ClientIDEmptyMsg" + "=\"" + glob.GetCultureValue("ClientIDEmptyMsg") + "\";");
                        sb.Append("TenantIDEmptyMsg" + "=\"" + glob.GetCultureValue("TenantIDEmptyMsg") + "\";");
                        sb.Append("ClientSecretEmptyMsg" + "=\"" + glob.GetCultureValue("ClientSecretEmptyMsg") + "\";");
                    
                        // The view receives the complete script element as one string.
                        ViewData["JavascriptMsg"] = "<script>" + sb.ToString() + ";</script>";
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
        }
    }
}
