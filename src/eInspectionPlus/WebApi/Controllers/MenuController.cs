/*
 * Serves the menu list through one POST endpoint, api/Menu/getMenus. It reads TenantCode from the
 * body, asks the injected MenuManager for that tenant's menus, and logs any failure through
 * NLogger before rethrowing it.
 */
using eInspectionPlus.Common;
using System;
using System.Collections.Generic;
using System.Reflection;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Model.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/Menu")]
    public class MenuController : Controller
    {
        private readonly MenuManager _menuManager;

        public MenuController(IOptions<DefaultSetting> defaultSetting, MenuManager menuManager)
        {
            DefaultConfig moduleSetting = new DefaultConfig(defaultSetting);
            _menuManager = menuManager;
        }

        [Authorize]
        [HttpPost("getMenus")]
        public ActionResult GetMenus([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger Logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // Wraps the result in Ok, so it is sent as a 200 response with a JSON body.
                    // The other controllers here return typed values directly instead. Route
                    // matching ignores the lowercase spelling of getMenus.
                    return Ok(_menuManager.GetMenus(dictionary["TenantCode"]));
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
