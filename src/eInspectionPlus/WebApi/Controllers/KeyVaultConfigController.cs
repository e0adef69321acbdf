/*
 * Exposes reading, saving and updating of the tenant's key vault settings as authorized POST
 * endpoints under api/KeyVaultConfig. Every action takes a JSON string dictionary and opens an
 * NLogger scope from its CurrentUser and TenantCode entries. It then delegates to
 * KeyVaultConfigManager, and on failure it logs the exception and rethrows it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using eInspectionPlus.Common;
using eInspectionPlus.Master;
using eInspectionPlus.Model.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/KeyVaultConfig")]
    public class KeyVaultConfigController : Controller
    {
        private readonly KeyVaultConfigManager _keyVaultConfigManager;

        public KeyVaultConfigController(KeyVaultConfigManager keyVaultConfigManager)
        {
            _keyVaultConfigManager = keyVaultConfigManager;
        }

        /// <summary>
        /// [Authorize] is set per action and uses the JWT bearer scheme that Startup makes the
        /// default.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetKeyVaultConfig")]
        public KeyVaultInfo GetKeyVaultConfig([FromBody] Dictionary<string, string> dictionary)
        {
            // Only the read hands the request dictionary to the logger; the save and update scopes
            // are built without it.
            using (NLogger logger = new NLogger(dictionary["CurrentUser"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // A missing CurrentUser or TenantCode key throws KeyNotFoundException already
                    // while the logger is built, outside the try, so that error is not logged
                    // here.
                    return _keyVaultConfigManager.GetKeyVaultConfig(dictionary["TenantCode"], dictionary["CurrentUser"]);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    // throw; lets the exception reach the framework with its stack intact once it
                    // is logged.
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost]
        [Route("SaveKeyVaultConfig")]
        public int SaveKeyVaultConfig([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["CurrentUser"], dictionary["TenantCode"], MethodBase.GetCurrentMethod()))
            {
                try
                {
                    // The whole dictionary goes to the manager alongside tenant and user, so the
                    // setting values travel as entries in it; the int result is returned
                    // unchanged.
                    return _keyVaultConfigManager.SaveKeyVaultConfig(dictionary, dictionary["TenantCode"], dictionary["CurrentUser"]);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateKeyVaultConfig")]
        public int UpdateKeyVaultConfig([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["CurrentUser"], dictionary["TenantCode"], MethodBase.GetCurrentMethod()))
            {
                try
                {
                    // Same shape as save: the full dictionary plus tenant and user go to the
                    // manager, and its int result is passed back.
                    return _keyVaultConfigManager.UpdateKeyVaultConfig(dictionary, dictionary["TenantCode"], dictionary["CurrentUser"]);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    // Rethrown after logging, as in the other actions.
                    throw;
                }
            }
        }
    }
}
