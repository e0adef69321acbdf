/*
 * Answers per-request questions about the signed-in user for the admin pages. Every method reads
 * the user from session "InspUser" and asks the Web API through RestClient, which attaches that
 * user's token. Only the settings lookup goes through a cache, the one AppConfigController fills;
 * the two API methods call the API on each use. The class keeps no state of its own between calls.
 */
using System.Collections.Generic;
using System.Linq;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Web.Areas.Admin.Controllers;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;

namespace eInspectionPlus.Web.Common
{
    /// <summary>
    /// What the admin pages need to know of the signed-in user (session "InspUser"): the tenant's settings (cached by
    /// AppConfigController), the user's companies and the rights of the user's role on a menu.
    /// </summary>
    public class UserCacheManager
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IDistributedCache _distributedCache;

        public UserCacheManager(IHttpContextAccessor httpContextAccessor, IDistributedCache distributedCache)
        {
            _httpContextAccessor = httpContextAccessor;
            _distributedCache = distributedCache;
        }

        /// <summary>
        /// A fresh AppConfigController over the same accessor and cache reuses any cached settings
        /// list. An absent key gives null, and among duplicate keys the first wins.
        /// </summary>
        public string GetAppSettingByKey(string key)
        {
            return new AppConfigController(_httpContextAccessor, _distributedCache).GetAppSetting().Where(x => x.Key == key).Select(x => x.Value).FirstOrDefault();
        }

        /// <summary>The companies of the signed-in user (api/ComServCentr/GetCompanyByUser).</summary>
        public List<ServiceCenter> GetUserCompanyServiceCenter(string company)
        {
            // The company argument is sent to the API as given, alongside the user's tenant,
            // employee code and user id.
            User user = SessionUser();
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "TenantCode", user.TenantCode },
                { "EmployeeCode", user.EmployeeCode },
                { "UserId", user.UserId.ToString() },
                { "Company", company }
            };
            string result = new RestClient(_httpContextAccessor).MakeRequestPost(JsonConvert.SerializeObject(parameters), "api/ComServCentr/GetCompanyByUser");
            // Each returned Company becomes a ServiceCenter carrying only its CompanyId and
            // DefaultCompany; other ServiceCenter fields stay unset.
            return JsonConvert.DeserializeObject<List<Company>>(result).Select(x => new ServiceCenter { Company = x.CompanyId, DefaultCompany = x.DefaultCompany }).ToList();
        }

        /// <summary>The rights of the signed-in user's role on one menu (api/Role/RoleAuthorization).</summary>
        public List<RoleAuthorization> GetUserAccessDetails(string menuCode)
        {
            // Only the role id says whose rights are asked for, so users who share a role get the
            // same answer.
            User user = SessionUser();
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "TenantCode", user.TenantCode },
                { "EmployeeCode", user.EmployeeCode },
                { "RoleId", user.RoleId.ToString() }
            };
            string result = new RestClient(_httpContextAccessor).MakeRequestPost(JsonConvert.SerializeObject(parameters), "api/Role/RoleAuthorization");
            // The API answers every right of the role, and the menu filter runs here, so an
            // unknown menuCode gives an empty list rather than an error.
            return JsonConvert.DeserializeObject<List<RoleAuthorization>>(result).Where(x => x.RoleMenuCode == menuCode).ToList();
        }

        /// <summary>
        /// Shared by both API methods; the session entry must exist.
        /// </summary>
        private User SessionUser()
        {
            return JsonConvert.DeserializeObject<User>(_httpContextAccessor.HttpContext.Session.GetString("InspUser"));
        }
    }
}
