/*
 * Exposes localization operations as POST endpoints under api/Localization. Each endpoint reads
 * its arguments from a JSON body bound to a string-keyed dictionary and passes them to the
 * injected LocalizationManager, which does the lookups and writes. Most actions open an NLogger
 * scope keyed by the caller's EmployeeCode and TenantCode, log any exception from the manager and
 * rethrow it, so ASP.NET Core's own error handling still sees it. A key missing from the body
 * makes the dictionary indexer throw KeyNotFoundException while the logger's arguments are being
 * built, so such failures are not logged here.
 */
using eInspectionPlus.Data.Common;
using eInspectionPlus.Master;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using eInspectionPlus.Common;
using System.Reflection;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/Localization")]
    public class LocalizationController : Controller
    {
        /// <summary>
        /// Set once by dependency injection in the constructor and used by every action of this
        /// instance.
        /// </summary>
        private LocalizationManager _locManager;

        /// <summary>
        /// Controllers are created per request under default activation, so this constructor runs
        /// on every call, including building the DefaultConfig from the settings.
        /// </summary>
        public LocalizationController(IOptions<DefaultSetting> defaultSetting, LocalizationManager locManager)
        {
            DefaultConfig moduleSetting = new DefaultConfig(defaultSetting);
            _locManager = locManager;

        }

        [Authorize]
        [HttpPost("GetLocalization")]
        public List<Localization> GetLocalization([FromBody] Dictionary<string, string> dictionary)
        {
            try
            {
                // Only UserCulture and TenantCode are read from the body, and any other keys are
                // ignored. Neither this action nor GetLocalizationData creates an NLogger. The
                // bare catch and throw rethrows with the original stack trace, and nothing is
                // logged.
                return _locManager.GetLocalization(dictionary["UserCulture"], dictionary["TenantCode"]);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the other actions in this controller, this one is not marked [Authorize]. It
        /// hands the whole dictionary to the manager, which decides which keys it reads.
        /// </summary>
        [HttpPost("GetLocalizationData")]
        public List<Localization> GetLocalizationData([FromBody] Dictionary<string, string> dictionary)
        {
            try
            {
                return _locManager.GetLocalizationData(dictionary);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [Authorize]
        [HttpPost("Save")]
        public string Save([FromBody] Dictionary<string, object> dictionary)
        {
            // Body values are objects here, so ToString is called on them. A key present with a
            // JSON null value would cause a null reference, and a missing key throws before the
            // using block starts, so neither case reaches the logger.
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _locManager.Save(dictionary);
                }
                catch (Exception ex)
                {
                    // Logs the exception with the context given to the logger, then rethrows with
                    // a bare throw to keep the original stack trace. The using block disposes the
                    // logger on both the success and failure paths.
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("GetLocalMasterData")]
        public MultiLanguage GetLocalMasterData([FromBody] Dictionary<string, string> dictionary)
        {

            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // The first argument comes from the Company key. TenantCode is used both for
                    // the logger and for the lookup.
                    return _locManager.GetLocalMasterData(dictionary["Company"], dictionary["TenantCode"]);
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("GetLocalizationColumns")]
        public List<SelectListItem> GetLocalizationColumns([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _locManager.GetLocalizationColumns(dictionary["TenantCode"]);
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("AddNewLangauge")]
        public int AddNewLangauge([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // All six keys must be present or the indexer throws. They are passed by
                    // position, so their order must match the manager's parameter list.
                    return _locManager.AddNewLangauge(dictionary["ERPLanguageCode"], dictionary["GMAPLanguageCode"], dictionary["LanguageCode"],
                    dictionary["Description"], dictionary["UserName"], dictionary["TenantCode"]);
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("GetAllLocalData")]
        public MultiLanguage GetAllLocalData([FromBody] Dictionary<string, string> dictionary)
        {

            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _locManager.GetAllLocalData(dictionary["TenantCode"]);
                }
                catch (Exception ex)
                {
                    Logger.logError(ex);
                    throw;
                }
            }
        }

        [Authorize]
        [HttpPost("UpdateLangaugeKeys")]
        public string UpdateLangaugeKeys([FromBody] Dictionary<string, object> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // Passes the full object dictionary, including EmployeeCode and TenantCode, to
                    // the manager.
                    return _locManager.UpdateLangaugeKeys(dictionary);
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
