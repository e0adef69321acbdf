using System;
using System.Collections.Generic;
using System.Reflection;
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Master;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Model.Request;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/User")]
    public class UserController : Controller
    {
        private readonly UserManager _userManager;
        private readonly EmployeeManager _employeeManager;
        private readonly IOptions<DefaultSetting> _defaultSetting;

        public UserController(IOptions<DefaultSetting> defaultSetting, UserManager userManager, EmployeeManager employeeManager)
        {
            DefaultConfig config = new DefaultConfig(defaultSetting);
            _defaultSetting = defaultSetting;
            _userManager = userManager;
            _employeeManager = employeeManager;
        }

        #region Sign-in
        [HttpPost]
        [Route("ValidateUser")]
        public User ValidateUser([FromBody] Login login)
        {
            using (NLogger logger = new NLogger(login.UserName, login.TenantCode, MethodBase.GetCurrentMethod()))
            {
                try
                {
                    return _userManager.ValidateUser(login, _defaultSetting);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }

        [HttpPost]
        [Route("ValidateAppUser")]
        public AppUser ValidateAppUser([FromBody] Login login)
        {
            using (NLogger logger = new NLogger(login.UserName, login.TenantCode, MethodBase.GetCurrentMethod()))
            {
                try
                {
                    return _userManager.ValidateAppUser(login, _defaultSetting);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }

        [HttpPost]
        [Route("Authenticate")]
        public User Authenticate([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["ClientId"], dictionary["TenantCode"], MethodBase.GetCurrentMethod()))
            {
                try
                {
                    return _userManager.Authenticate(dictionary, _defaultSetting);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }

        [HttpGet]
        [Route("GetADEnvironment/{tenantCode}")]
        public Login GetADEnvironment([FromRoute] string tenantCode)
        {
            using (NLogger logger = new NLogger("", tenantCode, MethodBase.GetCurrentMethod(), tenantCode))
            {
                try
                {
                    return _userManager.GetADEnvironment(tenantCode);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }
        #endregion
    }
}
