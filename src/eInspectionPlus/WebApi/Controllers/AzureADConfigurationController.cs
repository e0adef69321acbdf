/*
 * Exposes two authorized POST endpoints under api/AzureADConfiguration that pass a JSON string
 * dictionary on to AzureADConfigurationManager. Each one wraps the call in an NLogger scope built
 * from the CurrentUser and TenantCode entries. Any exception is logged and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using eInspectionPlus.Common;
using eInspectionPlus.Model.Master;
using fentaZo.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/AzureADConfiguration")]
    public class AzureADConfigurationController : Controller
    {
        private readonly AzureADConfigurationManager _azureADConfigurationManager;

        public AzureADConfigurationController(AzureADConfigurationManager azureADConfigurationManager)
        {
            _azureADConfigurationManager = azureADConfigurationManager;
        }

        [Authorize]
        [HttpPost]
        [Route("Save")]
        public int Save([FromBody] Dictionary<string, string> dictionary)
        {
            // CurrentUser and TenantCode are required keys: the indexer throws
            // KeyNotFoundException when either is missing, before the manager is reached. Save
            // builds its scope without the dictionary, while the read passes it in.
            using (NLogger logger = new NLogger(dictionary["CurrentUser"], dictionary["TenantCode"], MethodBase.GetCurrentMethod()))
            {
                try
                {
                    return _azureADConfigurationManager.Save(dictionary);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    // throw; keeps the original stack trace after logging.
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost]
        [Route("GetAzureConfguration")]
        public AzureConfiguration GetAzureConfguration([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["CurrentUser"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // ServiceID is optional; GetValueOrDefault passes null when the key is absent.
                    return _azureADConfigurationManager.GetAzureConfguration(dictionary["TenantCode"], dictionary["CurrentUser"], dictionary.GetValueOrDefault("ServiceID"));
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }
    }
}
