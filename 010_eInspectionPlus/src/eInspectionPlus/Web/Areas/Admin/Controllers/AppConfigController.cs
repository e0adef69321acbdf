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
    /// The tenant's settings for the admin pages: read from the API (api/AppConfig/GetAppConfig) and kept in the
    /// distributed cache under "AppSettings" + tenant code until a refresh removes them.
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

        public List<ApplicationConfiguration> GetAppSetting()
        {
            User user = JsonConvert.DeserializeObject<User>(_httpContextAccessor.HttpContext.Session.GetString("InspUser"));
            string settings = _distributedCache.GetString("AppSettings" + user.TenantCode);
            if (settings == null)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "TenantCode", user.TenantCode },
                    { "EmployeeCode", user.EmployeeCode },
                    { "UserID", user.UserId.ToString() }
                };
                string result = new RestClient(_httpContextAccessor).MakeRequestPost(JsonConvert.SerializeObject(parameters), "api/AppConfig/GetAppConfig");
                settings = JsonConvert.SerializeObject(JsonConvert.DeserializeObject<ActivityAppConfList>(result).ApplicationConfigurations);
                _distributedCache.SetString("AppSettings" + user.TenantCode, settings);
            }
            return JsonConvert.DeserializeObject<List<ApplicationConfiguration>>(settings);
        }
    }
}
