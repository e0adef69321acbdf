/*
 * Exposes two notification actions under api/Notification. Both hand work to the injected
 * NotificationManager and log the returned status string as well as any exception through NLogger.
 * SendNotifications binds the body straight to a FormsTransactionLinkList. ResendEmail instead
 * builds that model by hand from a string dictionary, so absent keys become empty strings rather
 * than errors.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Notification;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/Notification")]
    public class NotificationController : Controller
    {
        private readonly NotificationManager _notifManager;

        public NotificationController(IOptions<DefaultSetting> defaultSetting, NotificationManager notificationManager)
        {
            DefaultConfig moduleSetting = new DefaultConfig(defaultSetting);
            _notifManager = notificationManager;
        }

        [Authorize]
        [HttpPost("SendNotifications")]
        public string SendNotifications([FromBody] FormsTransactionLinkList linkList)
        {
            // The logger's context and payload come from the bound model itself, so EmployeeCode
            // and TenantCode must be present as properties on the body.
            using (NLogger Logger = new NLogger(linkList.EmployeeCode, linkList.TenantCode, MethodBase.GetCurrentMethod(), linkList))
            {
                try
                {
                    // The fourth argument is passed as the literal 0. ReportUrls and IDMEnabled
                    // come straight from the bound model.
                    string ret = _notifManager.SendNotifications(linkList.TransactionId, linkList.ReportUrls, linkList.TenantCode, 0, linkList.IDMEnabled);
                    // The manager's string result is logged before it is returned, so successful
                    // sends leave a log entry as well as failures.
                    Logger.logThis(ret);
                    return ret;
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("ResendEmail")]
        public string ResendEmail([FromBody] Dictionary<string, string> reqDictionary)
        {
            FormsTransactionLinkList model = new FormsTransactionLinkList();
            // Each key is read only if present, and defaults to an empty string otherwise. For
            // example, a body with only TransactionId gives empty EmployeeCode, TenantCode,
            // RentalContractNo and IDMSession, and those empty strings are what the logger and
            // manager receive.
            model.TransactionId = reqDictionary.ContainsKey("TransactionId") ? reqDictionary["TransactionId"].ToString() : "";
            model.EmployeeCode = reqDictionary.ContainsKey("EmployeeCode") ? reqDictionary["EmployeeCode"].ToString() : "";
            model.TenantCode = reqDictionary.ContainsKey("TenantCode") ? reqDictionary["TenantCode"].ToString() : "";
            model.RentalContractNo = reqDictionary.ContainsKey("RentalContractNo") ? reqDictionary["RentalContractNo"].ToString() : "";
			model.IDMSession = reqDictionary.ContainsKey("IDMSession") ? reqDictionary["IDMSession"].ToString() : "";
			using (NLogger Logger = new NLogger(model.EmployeeCode, model.TenantCode, MethodBase.GetCurrentMethod(), model))
            {
                try
                {
                    string ret = _notifManager.ResendEmail(model.EmployeeCode, model.TransactionId, model.TenantCode, model.RentalContractNo, model.IDMSession);
                    Logger.logThis(ret);
                    return ret;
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
