/*
 * Looks up one localized label for the signed-in user. It reads the user from session, then the
 * label list from the distributed cache, and calls the API only on a cache miss.
 */
using System.Collections.Generic;
using System.Linq;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;

namespace eInspectionPlus.Web.Common
{
    /// <summary>
    /// The labels of the signed-in user's culture (api/Localization/GetLocalization), kept in the distributed cache per
    /// tenant and culture.
    /// </summary>
    public class GlobalLocalization
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IDistributedCache _distributedCache;

        public GlobalLocalization(IHttpContextAccessor httpContextAccessor, IDistributedCache distributedCache)
        {
            _httpContextAccessor = httpContextAccessor;
            _distributedCache = distributedCache;
        }

        public string GetCultureValue(string key)
        {
            // Precondition: the session holds "InspUser"; tenant and culture both come from it.
            User user = JsonConvert.DeserializeObject<User>(_httpContextAccessor.HttpContext.Session.GetString("InspUser"));
            // Tenant code and culture are joined without a separator, e.g. tenant "T1" with
            // culture "en-US" gives "LocalizationT1en-US".
            string cacheKey = "Localization" + user.TenantCode + user.Culture;
            string labels = _distributedCache.GetString(cacheKey);
            if (labels == null)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string> { { "UserCulture", user.Culture }, { "TenantCode", user.TenantCode } };
                labels = new RestClient(_httpContextAccessor).MakeRequestPost(JsonConvert.SerializeObject(parameters), "api/Localization/GetLocalization");
                // The raw response is stored with no entry options, so later calls for this tenant
                // and culture reuse it until the entry is removed.
                _distributedCache.SetString(cacheKey, labels);
            }
            // The whole list is deserialized on every call. The first entry with a matching
            // ResourceKey wins, and an unknown key returns null.
            return JsonConvert.DeserializeObject<List<Localization>>(labels).Where(x => x.ResourceKey == key).Select(x => x.ResourceValue).FirstOrDefault();
        }
    }
}
