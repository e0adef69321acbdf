/*
 * Exposes create, read, update and delete operations for notification setup records under
 * api/NotificationSetUp. Each action passes the request to the injected NotificationSetUpManager
 * inside an NLogger scope that logs and rethrows failures. Most actions forward the whole body
 * dictionary and leave key handling to the manager. Save and Update instead expect the record as a
 * JSON string under the NotificationSetUp key and deserialize it with Newtonsoft.Json before
 * logging starts.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Master;
using eInspectionPlus.Model.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/NotificationSetUp")]
    public class NotificationSetUpController : Controller
    {
        private readonly NotificationSetUpManager _notifSetUpManager;

        /// <summary>
        /// Only the manager is injected, and no DefaultSetting options are read by this controller.
        /// </summary>
        public NotificationSetUpController(NotificationSetUpManager notifSetUpManager)
        {

            _notifSetUpManager = notifSetUpManager;
        }

        [Authorize]
        [HttpPost("GetNotifList")]
        public List<NotificationSetUp> GetNotifList([FromBody] Dictionary<string, object> dictionary)
        {
            // The body is bound as string-to-object, so EmployeeCode and TenantCode go through
            // ToString for the logger. A null value for either key throws before the logger
            // exists.
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _notifSetUpManager.GetNotifList(dictionary);
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("Add")]
        public NotificationSetUp Add([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try {
                    // The dictionary is handed over whole. This action reads only EmployeeCode and
                    // TenantCode itself, and only for the logger.
                    return _notifSetUpManager.Add(dictionary);
                }
                catch(Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("Edit")]
        public NotificationSetUp Edit([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try {
                    return _notifSetUpManager.Edit(dictionary);
                }
                catch(Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("GetAction")]
        public NotificationSetUp GetAction([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try {
                    // Like GetServiceCenter, this forwards the whole dictionary and returns a
                    // single NotificationSetUp built by the manager.
                    return _notifSetUpManager.GetAction(dictionary);
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("GetServiceCenter")]
        public NotificationSetUp GetServiceCenter([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try {
                    return _notifSetUpManager.GetServiceCenter(dictionary);
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("Save")]
        public NotificationSetUp Save([FromBody] Dictionary<string, string> reqDictionary)
        {
            // The value is itself JSON text, so the record arrives as a string inside the body
            // rather than as a nested object. A missing key throws KeyNotFoundException and
            // malformed text throws a JsonReaderException. The text null deserializes to a null
            // object, and the EmployeeCode access on the next line then throws. All of these
            // failures happen before the logger exists.
            NotificationSetUp notificationSetUp = JsonConvert.DeserializeObject<NotificationSetUp>(reqDictionary["NotificationSetUp"].ToString());
            // Logger context comes from the deserialized record rather than from the outer
            // dictionary, so the record itself must carry EmployeeCode and TenantCode.
            using (NLogger Logger = new NLogger(notificationSetUp.EmployeeCode, notificationSetUp.TenantCode, MethodBase.GetCurrentMethod(), notificationSetUp))
            {
                try
                {
                    return _notifSetUpManager.Save(notificationSetUp);
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("Update")]
        public NotificationSetUp Update([FromBody] Dictionary<string, string> reqDictionary)
        {
            // Parsed the same way as in Save, with the same failure cases occurring before logging
            // starts.
            NotificationSetUp notificationSetUp = JsonConvert.DeserializeObject<NotificationSetUp>(reqDictionary["NotificationSetUp"].ToString());
            using (NLogger Logger = new NLogger(notificationSetUp.EmployeeCode, notificationSetUp.TenantCode, MethodBase.GetCurrentMethod(), notificationSetUp))
            {
                try
                {
                    return _notifSetUpManager.Update(notificationSetUp);
                }
                    catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("Delete")]
        public void Delete([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try {
                    // Nothing is returned, so the client gets an empty success response unless the
                    // manager throws.
                    _notifSetUpManager.Delete(dictionary);
                }
                catch(Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }
    }
}
