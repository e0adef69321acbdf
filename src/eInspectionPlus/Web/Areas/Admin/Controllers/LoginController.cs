using eInspectionPlus.Model.Master;
using eInspectionPlus.Web.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace eInspectionPlus.Web.Areas.Admin.Controllers
{
    /// <summary>
    /// Sign-in of the admin web: checks the user with api/User/ValidateUser and keeps the user it answers (with the
    /// token the pages call the API with) in session "InspUser", the default company in "InspUserCompany".
    /// </summary>
    [Area("Admin")]
    public class LoginController : Controller
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public LoginController(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        [HttpGet]
        public IActionResult Index(string returnUrl)
        {
            ViewData["ReturnUrl"] = returnUrl;
            return View();
        }

        /// <summary>
        /// An empty answer and a JSON null from the API both count as a failed sign-in, and the
        /// form is shown again with the return URL kept.
        /// </summary>
        [HttpPost]
        public IActionResult Index(Login login, string returnUrl)
        {
            string result = new RestClient(_httpContextAccessor).MakeRequestPost(JsonConvert.SerializeObject(login), "api/User/ValidateUser");
            User user = string.IsNullOrEmpty(result) ? null : JsonConvert.DeserializeObject<User>(result);
            if (user == null)
            {
                ViewData["ReturnUrl"] = returnUrl;
                ViewData["LoginError"] = "The user name or password is incorrect.";
                return View();
            }
            // The whole user, token included, goes into the session. RestClient and the filters
            // read it back from here.
            HttpContext.Session.SetString("InspUser", JsonConvert.SerializeObject(user));
            HttpContext.Session.SetString("InspUserCompany", user.DefaultCompany);
            // LocalRedirect throws on a returnUrl that is not local, so only paths within this
            // site are followed.
            return LocalRedirect(string.IsNullOrEmpty(returnUrl) ? "/Reports/FileUploadStatusReport/Index" : returnUrl);
        }
    }
}
