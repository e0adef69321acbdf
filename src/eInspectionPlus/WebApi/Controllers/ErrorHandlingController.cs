/*
 * Accepts error reports posted to api/ErrorHandling/addError and stores them through the injected
 * ErrorLogManager, returning the CustomError it produces. The posted ExceptionHandling supplies
 * EmployeeCode and TenantCode to key an NLogger. If storing fails, the failure goes to that logger
 * and is rethrown.
 */
using System;
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Master.Repositories;
using eInspectionPlus.ErrorHandling;
using eInspectionPlus.Model.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using eInspectionPlus.Model.Common;
using System.Reflection;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/ErrorHandling")]
    public class ErrorHandlingController : Controller
    {
        ErrorLogManager _errorLogManager;
        public ErrorHandlingController(IOptions<DefaultSetting> defaultSetting, ErrorLogManager errorLogManager)
        {
            var configDefault = new DefaultConfig(defaultSetting);
            _errorLogManager = errorLogManager;
        }

        [Authorize]
        [HttpPost]
        [Route("addError")]
        public CustomError AddError([FromBody]ExceptionHandling exc)
        {
            // EmployeeCode and TenantCode are read from the report before the try block, so a
            // failure there bypasses logError.
            using (NLogger nLogger = new NLogger(exc.EmployeeCode, exc.TenantCode, MethodBase.GetCurrentMethod(), exc))
            {
                try
                {
                    return _errorLogManager.Add(exc);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }
    }
}
