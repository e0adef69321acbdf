/*
 * Serves employee images through three authorized JSON POST endpoints: upload, a paged list, and a
 * single lookup. Each action opens an NLogger scope with an employee code, the tenant code, the
 * current method and its arguments. It then passes the request fields to EmployeeImageManager. On
 * failure it logs the exception and rethrows it.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using eInspectionPlus.Common;
using System.Reflection;
using Microsoft.Extensions.Options;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Model.Request;
using eInspectionPlus.Master;
using Microsoft.AspNetCore.Authorization;

namespace eInspectionPlus.WebApi.Controllers
{
    [Authorize]
    [Produces("application/json")]
    [Route("api/EmployeeImage")]
    public class EmployeeImageController : Controller
    {
        private EmployeeImageManager _employeeImageManager;
        private IOptions<DefaultSetting> _defaultSetting;

        public EmployeeImageController(IOptions<DefaultSetting> defaultSetting,
                            EmployeeImageManager employeeImageManager)
        {
            DefaultConfig config = new DefaultConfig(defaultSetting);
            _defaultSetting = defaultSetting;
            _employeeImageManager = employeeImageManager;
        }


        [Authorize]
        [HttpPost]
        [Route("UploadImages")]
        public int AddImage([FromBody] ImageRequestModel model)
        {
            // The model's fields are read here, before the try, so a null model fails without
            // being logged by this scope.
            using (NLogger nLogger = new NLogger(model.EmployeeCode, model.TenantCode, MethodBase.GetCurrentMethod(), new object[] { model }))
            {
                try
                {
                    // The manager's integer result is returned to the client unchanged.
                    return _employeeImageManager.UploadImage(model.EmployeeImages, model.User, model.TenantCode);
                }
                catch (Exception ex)
                {
                    nLogger.logError(ex);
                    // A bare throw keeps the original stack trace for the framework's error
                    // handling.
                    throw;
                }
            }
        }

        [HttpPost]
        [Authorize]
        [Route("GetEmployeeImages")]
        public List<EmployeeImageView> GetEmployeeImages([FromBody] Dictionary<string, string> req)
        {
            // The indexer throws KeyNotFoundException for absent keys; EmployeeCode and TenantCode
            // are read outside the try, so their absence is not logged.
            using (NLogger nLogger = new NLogger(req["EmployeeCode"], req["TenantCode"], MethodBase.GetCurrentMethod(), new object[] { req }))
            {
                try
                {
                    // Convert.ToInt32 turns a null value into 0 and throws FormatException on
                    // non-numeric text such as "ten".
                    return _employeeImageManager.GetEmployeeImages(req["TenantCode"], Convert.ToInt32(req["PageIndex"]), Convert.ToInt32(req["PageSize"]), req["SearchCriteria"], req["Sorting"], req["SortOrder"], req["Company"], req["ServiceCenter"]);
                }
                catch (Exception ex)
                {
                    nLogger.logError(ex);
                    throw;
                }
            }

        }

        [HttpPost]
        [Authorize]
        [Route("GetImageByEmployeeCode")]
        public EmployeeImageView GetImageByEmployeeCode([FromBody] Dictionary<string, string> req)
        {
            // The log uses the caller's LoggedEmployeeCode, while EmployeeCode below selects whose
            // image is returned.
            using (NLogger nLogger = new NLogger(req["LoggedEmployeeCode"], req["TenantCode"], MethodBase.GetCurrentMethod(), new object[] { req }))
            {
                try
                {
                    return _employeeImageManager.GetEmployeeImage(req["UserId"], req["TenantCode"], req["EmployeeCode"]);
                }
                catch (Exception ex)
                {
                    nLogger.logError(ex);
                    throw;
                }
            }
        }
    }
}
