using System.Collections.Generic;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Web.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;

namespace eInspectionPlus.Web.Areas.Admin.Controllers
{
    /// <summary>
    /// The tenant's settings for the admin pages: read from the API (api/AppConfig/GetAppConfig, and the company settings
    /// of api/ComServCentr/GetDefaultCompSerCenterUser) and kept in the distributed cache under "AppSettings" + tenant
    /// code until a refresh removes them.
    /// </summary>
    [NonController]
    public class AppConfigController
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IDistributedCache _distributedCache;

        public AppConfigController(IHttpContextAccessor httpContextAccessor, IDistributedCache distributedCache)
        {
            _httpContextAccessor = httpContextAccessor;
            _distributedCache = distributedCache;
        }

        /// <summary>
        /// Needs the signed-in user in session "InspUser". The cache entry is per tenant only, so
        /// the EmployeeCode and UserID of the first caller decide what every user of that tenant
        /// reads from it.
        /// </summary>
        public List<ApplicationConfiguration> GetAppSetting()
        {
            User user = JsonConvert.DeserializeObject<User>(_httpContextAccessor.HttpContext.Session.GetString("InspUser"));
            string settings = _distributedCache.GetString("AppSettings" + user.TenantCode);
            // Only a miss (null) goes to the API; a cached empty list "[]" still counts as a hit.
            if (settings == null)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "TenantCode", user.TenantCode },
                    { "EmployeeCode", user.EmployeeCode },
                    { "UserID", user.UserId.ToString() }
                };
                RestClient restClient = new RestClient(_httpContextAccessor);
                List<ApplicationConfiguration> list = JsonConvert.DeserializeObject<ActivityAppConfList>(restClient.MakeRequestPost(JsonConvert.SerializeObject(parameters), "api/AppConfig/GetAppConfig")).ApplicationConfigurations;
                // the company settings (date and time formats ...) are not in that list
                list.AddRange(JsonConvert.DeserializeObject<CompSCAppConViewModel>(restClient.MakeRequestPost(JsonConvert.SerializeObject(parameters), "api/ComServCentr/GetDefaultCompSerCenterUser")).listAppConfig);
                settings = JsonConvert.SerializeObject(list);
                _distributedCache.SetString("AppSettings" + user.TenantCode, settings);
            }
            // Each call deserializes again and answers a new list, so callers may change it
            // without touching the cached text.
            return JsonConvert.DeserializeObject<List<ApplicationConfiguration>>(settings);
        }
    }
}
