/*
 * Provides one report endpoint, api/Reports/GetTransactionUploadStatus. It binds the body to a
 * TransactionDetailsReq, takes the logging context from that request's EmployeeCode and
 * TenantCode, and asks the injected ReportsManager for the file upload status rows. The injected
 * AppConfigManager is passed along on that call rather than used by the controller itself.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Master;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Model.Report;
using eInspectionPlus.Reports;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/Reports")]
    public class ReportsController : Controller
    {
        private readonly ReportsManager _objReportsManager;
        private readonly AppConfigManager _appConfigManager;
        private readonly IOptions<DefaultSetting> _config;

        public ReportsController(IOptions<DefaultSetting> defaultSetting, ReportsManager reportsManager, AppConfigManager appConfigManager)
        {
            DefaultConfig moduleSetting = new DefaultConfig(defaultSetting);
            // The raw options object is kept in a field, in addition to being wrapped in a
            // DefaultConfig.
            _config = defaultSetting;
            _objReportsManager = reportsManager;
            _appConfigManager = appConfigManager;
        }


        [Authorize]
        [HttpPost("GetTransactionUploadStatus")]
        public List<FileUploadStatusReport> GetTransactionUploadStatus([FromBody] TransactionDetailsReq transactionDataRequest)
        {
            using (NLogger Logger = new NLogger(transactionDataRequest.EmployeeCode, transactionDataRequest.TenantCode, MethodBase.GetCurrentMethod(), transactionDataRequest))
            {
                try
                {
                    // Any exception from the manager is logged with the whole request model
                    // attached and then rethrown. The logger is disposed when the using block
                    // ends.
                    return _objReportsManager.GetTransactionUploadStatus(transactionDataRequest, _appConfigManager);
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

    }
}
