/*
 * Uploads and fetches application images for a tenant by forwarding the requests to
 * ApplicationImageManager. Both actions require authorization. Each one opens an NLogger scope,
 * logs any exception from the manager, and then rethrows it.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Master;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Request;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/ApplicationImage")]
    public class ApplicationImageController : Controller
    {
        private ApplicationImageManager _applicationImageManager;
        /// <summary>
        /// Kept from the constructor, though neither action reads it.
        /// </summary>
        private IOptions<DefaultSetting> _defaultSetting;
        public ApplicationImageController(IOptions<DefaultSetting> defaultSetting, ApplicationImageManager applicationImageManager)
        {
            var config = new DefaultConfig(defaultSetting);
            _defaultSetting = defaultSetting;
            _applicationImageManager = applicationImageManager;
        }

        /// <summary>
        /// Passes the model's ApplicationImage, User and TenantCode to the manager and returns its
        /// Int32 result unchanged.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UploadAppImages")]
        public Int32 AddImage([FromBody] ApplicationImageRequestModel model)
        {
            using (var nlogger = new Common.NLogger(model.EmployeeCode, model.TenantCode, System.Reflection.MethodBase.GetCurrentMethod(), model))
            {
                try
                {
                    return _applicationImageManager.UploadAppImage(model.ApplicationImage, model.User, model.TenantCode);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Despite the method name, the lookup uses UserId, TenantCode and AppImageId from the
        /// body. UserId also serves as the employee code in the log scope.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetImagebyAppId")]
        public Model.Master.ApplicationImageView GetImageByEmployeeCode([FromBody] Dictionary<string, string> req)
        {
            using (var nlogger = new Common.NLogger(req["UserId"], req["TenantCode"], System.Reflection.MethodBase.GetCurrentMethod(), req))
            {
                try
                {
                    // All three keys are read with the indexer, so any missing one throws
                    // KeyNotFoundException, which is logged and rethrown.
                    return _applicationImageManager.GetApplicationImage(req["UserId"], req["TenantCode"], req["AppImageId"]);
                }
                catch (Exception ex)
                {
                    nlogger.logError(ex);
                    throw;
                }
            }
        }
    }
}
