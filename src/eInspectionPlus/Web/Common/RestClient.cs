using eInspectionPlus.Common;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Web.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace eInspectionPlus.Web.Common
{
    /// <summary>
    /// Calls the Web API for the admin pages: posts JSON to the setting WebAPIBase + the route, with the token of the
    /// signed-in user (session "InspUser") when there is one, and answers the response body.
    /// </summary>
    public class RestClient
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public RestClient(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public string MakeRequestPost(string json, string relativeApiUrl)
        {
            // Needs a current request, because its services and session are used directly.
            HttpContext context = _httpContextAccessor.HttpContext;
            // The route is appended as is, so WebAPIBase must end with "/" because routes such as
            // "api/Reports/..." start without one.
            string webApiBase = context.RequestServices.GetRequiredService<IOptions<MyConfiguration>>().Value.WebAPIBase;
            string data = context.Session.GetString("InspUser");
            // Before sign-in ("InspUser" absent) the call goes out without a token, as
            // api/User/ValidateUser needs.
            string token = data == null ? null : JsonConvert.DeserializeObject<User>(data).JwtToken;
            return RestClientAPI.MakeRequest(json, webApiBase + relativeApiUrl, token, true);
        }
    }
}
