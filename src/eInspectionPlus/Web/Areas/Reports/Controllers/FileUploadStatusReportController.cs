/*
 * MVC controller for the Reports area that shows a file upload status report. Index builds the
 * filter page: the date format, the calendar year bounds, a default 15-day range in the user's
 * time zone, and a company dropdown. The page then calls LoadReportData with the chosen filters.
 * LoadReportData parses the dates with the same ShortDateFormat setting and posts a request to the
 * reporting API. It returns the rows as a partial view. Both actions depend on the logged-in user
 * stored as JSON under the session key "InspUser".
 */
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Model.Report;
using eInspectionPlus.Web.Areas.Admin.Controllers;
using eInspectionPlus.Web.Common;
using eInspectionPlus.Web.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http.Headers;
using System.Data;
using System.Reflection;

namespace eInspectionPlus.Web.Areas.Reports.Controllers
{
    [Area("Reports")]

    [ServiceFilter(typeof(SessionTimeoutAttribute))]

    public class FileUploadStatusReportController : Controller
    {
        private static IHttpContextAccessor _httpContextAccessor;
        private readonly MyConfiguration myConfiguration;
        private IDistributedCache _distributedCache;
        private GlobalLocalization glob;
        private AppConfigController _configController;
        private UserCacheManager _userCacheManager;
        const string _menuCode = "FileUploadStatusReport";
        CultureInfo BrowserCulture;
        private EncryptQueryStringHelper _customQueryStringHelper;
        private IHostingEnvironment _hostingEnvironment;
        string timeFormat = "";
        private string CultureCountry = "";
        /// <summary>
        /// GlobalLocalization, AppConfigController and UserCacheManager are built here from the
        /// same accessor and distributed cache, so they all read the current request's context.
        /// </summary>
        public FileUploadStatusReportController(IOptions<MyConfiguration> config, IHttpContextAccessor httpContextAccessor, IDistributedCache distributedCache, EncryptQueryStringHelper customQueryStringHelper, IHostingEnvironment environment)
        {
            myConfiguration = config.Value;
            _httpContextAccessor = httpContextAccessor;
            _distributedCache = distributedCache;
            _hostingEnvironment = environment;

            glob = new GlobalLocalization(_httpContextAccessor, _distributedCache);
            _configController = new AppConfigController(httpContextAccessor, _distributedCache);
            _userCacheManager = new UserCacheManager(_httpContextAccessor, _distributedCache);
            _customQueryStringHelper = customQueryStringHelper;
        }
        /// <summary>
        /// Only users holding the "View" right on this menu code reach the action, and the query
        /// string is decrypted first.
        /// </summary>
        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { "FileUploadStatusReport", "View" })]
        [DecryptQueryString]
        public IActionResult Index()
        {
            var shortFormat = _userCacheManager.GetAppSettingByKey("ShortDateFormat");
            ViewData["DtShortFormat"] = shortFormat;
            var LoginInfo = HttpContext.Session.GetString("InspUser");
            // Without a session user, the date defaults and calendar bounds are left unset, but
            // the view still renders with the company list.
            if (LoginInfo != null)
            {
                User userInfo = JsonConvert.DeserializeObject<User>(LoginInfo);
                // The setting is a year offset. If MinYearCal is 5, the calendar starts five years
                // before the current year. Convert.ToInt32 returns 0 for a null setting and throws
                // on non-numeric text.
                ViewBag.MinYearCalendar = (DateTime.Now.AddYears(-Convert.ToInt32(_userCacheManager.GetAppSettingByKey("MinYearCal")))).Year;

                ViewBag.MaxYearCalendar = (DateTime.Now.AddYears(Convert.ToInt32(_userCacheManager.GetAppSettingByKey("MaxYearCal")))).Year;

                // Dashes are swapped for slashes, so a "dd-MM-yyyy" format yields "dd/MM/yyyy".
                // LoadReportData reverses this swap before parsing.
                ViewData["FromDate"] = UserTimezone.GetCurrentLocalTime(userInfo.TimeZone).AddDays(-15).ToString(shortFormat).Replace("-", "/");
                ViewData["ToDate"] = UserTimezone.GetCurrentLocalTime(userInfo.TimeZone).ToString(shortFormat).Replace("-", "/");
            }
            ViewData["DtShortFormat"] = _userCacheManager.GetAppSettingByKey("ShortDateFormat");
            var listCompany = _userCacheManager.GetUserCompanyServiceCenter(string.Empty);
            // Distinct runs before Trim, so company names that differ only by surrounding spaces
            // still produce separate items.
            ViewData["listCompany"] = listCompany
                .Select(x => x.Company).Distinct().Select(comp =>
                {
                    return new SelectListItem
                    {
                        Text = comp.Trim(),
                        Value = comp.Trim()
                    };
                })
                .ToList();
            return View();
        }


        /// <summary>
        /// Only Company, fromDate and toDate feed the API request. The rows come back already
        /// filtered by the service.
        /// </summary>
        public IActionResult LoadReportData(string Company, string serviceCenter, string fromDate, string toDate, string
            foreman, string status)
        {
            try
            {
                List<FileUploadStatusReport> listReports = new List<FileUploadStatusReport>();
                var LoginInfo = HttpContext.Session.GetString("InspUser");
                if (LoginInfo != null)
                {
                    User userInfo = JsonConvert.DeserializeObject<User>(LoginInfo);
                    var tenantCode = userInfo.TenantCode;
                    var userName = userInfo.UserName;

                    // An empty date falls back to the server's DateTime.Now, not the user's local
                    // time. Text that does not match ShortDateFormat makes ParseExact throw a
                    // FormatException.
                    DateTime fromDateData = 
                        string.IsNullOrEmpty(fromDate) ?
                        DateTime.Now :DateTime.ParseExact(fromDate.Replace("-", "/"), 
                        _userCacheManager.GetAppSettingByKey("ShortDateFormat"), CultureInfo.InvariantCulture);
                    DateTime toDateData = 
                        string.IsNullOrEmpty(toDate) ?
                        DateTime.Now :DateTime.ParseExact(toDate.Replace("-", "/"), 
                        _userCacheManager.GetAppSettingByKey("ShortDateFormat"), CultureInfo.InvariantCulture);
                    string shortFormat = _userCacheManager.GetAppSettingByKey("ShortDateFormat");
                    TransactionDetailsReq request = new TransactionDetailsReq();
                    // With no company chosen, the company stored in session under
                    // "InspUserCompany" is used.
                    request.Company = string.IsNullOrEmpty(Company) ? 
                        HttpContext.Session.GetString("InspUserCompany") :
                        Company;
                    request.FromDate = fromDateData;
                    // Because the parsed date has no time part, a midnight value becomes 23:59:59
                    // of the same day, so the whole last day is included.
                    request.ToDate = toDateData.AddDays(1).AddSeconds(-1); // add end of day time
                    request.TenantCode = userInfo.TenantCode;
                    request.CurrentUser = userName;
                    request.EmployeeCode = userInfo.EmployeeCode;

                    string data = JsonConvert.SerializeObject(request);
                    var client = new RestClient(_httpContextAccessor);
                    // The request is sent as JSON, and the JSON reply is read as a list of report
                    // rows. A reply of "null" leaves listReports null.
                    string detailResult = client.MakeRequestPost(data, "api/Reports/GetTransactionUploadStatus");
                    listReports = JsonConvert.DeserializeObject<List<FileUploadStatusReport>>(detailResult);
                    ViewData["ShortDateFormat"] = shortFormat;
                    ViewData["TimeFormat"] = _userCacheManager.GetAppSettingByKey("TimeFormat");
                }
                // When there is no session user, the partial view gets the empty list created
                // above.
                return PartialView("FileUploadStatusReportPartial", listReports);
            }
            catch (System.Exception)
            {
                // The bare throw rethrows the exception with its original stack trace. Failures
                // therefore reach the caller unchanged.
                throw;
            }

        }
    }
}
