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
    /// <summary>
    /// User sign-in, administration, password/OTP, session and directory-picker endpoints. Actions
    /// without [Authorize] carry no attribute-level authorization requirement of their own.
    /// </summary>
    [Produces("application/json")]
    [Route("api/User")]
    public class UserController : Controller
    {
        private readonly UserManager _userManager;
        private readonly EmployeeManager _employeeManager;
        /// <summary>
        /// Stored because ValidateUser, ValidateAppUser and Authenticate pass the options to the
        /// manager on every call.
        /// </summary>
        private readonly IOptions<DefaultSetting> _defaultSetting;

        public UserController(IOptions<DefaultSetting> defaultSetting, UserManager userManager, EmployeeManager employeeManager)
        {
            DefaultConfig config = new DefaultConfig(defaultSetting);
            _defaultSetting = defaultSetting;
            _userManager = userManager;
            _employeeManager = employeeManager;
        }

        #region Sign-in
        /// <summary>
        /// No [Authorize], matching the rest of the sign-in group.
        /// </summary>
        [HttpPost]
        [Route("ValidateUser")]
        public User ValidateUser([FromBody] Login login)
        {
            // Only the user name and tenant reach the logger. The Login body is not passed as log
            // context.
            using (NLogger logger = new NLogger(login.UserName, login.TenantCode, MethodBase.GetCurrentMethod()))
            {
                try
                {
                    return _userManager.ValidateUser(login, _defaultSetting);
                }
                catch (Exception ex)
                {
                    // throw; keeps the original stack trace, and the using block still disposes
                    // the logger.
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
            // The log identity is "ClientId", not a user name. Both "ClientId" and "TenantCode"
            // must be present, or the indexer throws before logging.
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
            // The route carries only the tenant code, so the log user is an empty string and the
            // tenant code doubles as the context argument.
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

        #region User administration
        [Authorize]
        [HttpPost]
        [Route("GetAllUsers")]
        public List<UserDetails> GetAllUsers([FromBody] MasterRequest req)
        {
            // req is a typed model. An empty body leaves it null, and reading req.EmployeeCode
            // then throws NullReferenceException outside the try.
            using (NLogger logger = new NLogger(req.EmployeeCode, req.TenantCode, MethodBase.GetCurrentMethod(), req))
            {
                try
                {
                    // A null IsSuperAdmin becomes false. Company and RoleId pass through
                    // unconverted.
                    return _userManager.GetAllUsers(req.TenantCode, req.PageIndex, req.PageSize, req.SearchCriteria, req.Sorting, req.SortOrder, req.Company, Convert.ToBoolean(req.IsSuperAdmin), req.RoleId);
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
        [Route("GetUserById")]
        public UserDetails GetUserById([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // Convert.ToInt32 maps a null "UserId" to 0 and throws FormatException on
                    // non-numeric text.
                    return _userManager.GetUserById(Convert.ToInt32(dictionary["UserId"]), dictionary["TenantCode"]);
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
        [Route("Edit")]
        public UserDetails Edit([FromBody] Dictionary<string, object> dictionary)
        {
            // Values are objects here, so a null "EmployeeCode" or "TenantCode" makes ToString
            // throw NullReferenceException.
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _userManager.Edit(dictionary);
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
        [Route("DeleteUser")]
        public bool DeleteUser([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // "DeleteDate" is forwarded as a raw string. Any parsing happens in the
                    // manager.
                    _userManager.DeleteUser(Convert.ToInt32(dictionary["UserId"]), dictionary["TenantCode"], dictionary["DeleteDate"]);
                    // True whenever DeleteUser returns without throwing. A failure reaches the
                    // client only as an exception.
                    return true;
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
        [Route("CheckDuplicateUser")]
        public bool CheckDuplicateUser([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _userManager.CheckDuplicateUser(dictionary);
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
        [Route("CheckDuplicateEmp")]
        public bool CheckDuplicateEmp([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _userManager.CheckDuplicateEmp(dictionary);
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
        [Route("CheckDuplicateEmail")]
        public bool CheckDuplicateEmail([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _userManager.CheckDuplicateEmail(dictionary);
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
        [Route("GetCulture")]
        public List<Culture> GetCulture([FromBody] Dictionary<string, string> dictionary)
        {
            // Unlike most neighbouring actions, the dictionary is not passed to the logger as
            // context.
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod()))
            {
                try
                {
                    return _userManager.GetCulture(dictionary["TenantCode"]);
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
        [Route("GetEditions")]
        public List<Edition> GetEditions([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod()))
            {
                try
                {
                    return _userManager.GetEditions(dictionary["TenantCode"]);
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
        [Route("GetIxberiaDistributors")]
        public List<CSSIxberiaDistributor> GetIxberiaDistributors([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod()))
            {
                try
                {
                    return _userManager.GetIxberiaDistributors(dictionary["TenantCode"]);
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
        [Route("GetUserNames")]
        public List<User> GetUserNames([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _userManager.GetUserNames(dictionary);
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
        [Route("GetTimeZoneByCompany")]
        public List<string> GetTimeZoneByCompany([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // "EmployeeCode" serves both as the log user and as a query argument,
                    // alongside "Company".
                    return _userManager.GetTimeZoneByCompany(dictionary["TenantCode"], dictionary["EmployeeCode"], dictionary["Company"]);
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
        [Route("ValidateLic")]
        public LMSResponse ValidateLic([FromBody] Dictionary<string, string> dictionary)
        {
            // Logging uses "LoggedUser", while "UserName" is a separate argument. All six keys
            // read below must be present, or the indexer throws KeyNotFoundException.
            using (NLogger logger = new NLogger(dictionary["LoggedUser"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _userManager.ValidateLic(dictionary["LoggedUser"], dictionary["Request"], dictionary["UserName"], dictionary["EditionId"], dictionary["NewEditionId"], dictionary["TenantCode"]);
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
        [Route("GetEmployeeDetails")]
        public List<EmployeeDetails> GetEmployeeDetails([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // The employee queried is "EmpCode". "EmployeeCode" only names the caller in
                    // the log.
                    return _employeeManager.GetEmployeeDetails(dictionary["TenantCode"], dictionary["EmpCode"], dictionary["Company"]);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }
        #endregion

        #region Passwords and OTP
        /// <summary>
        /// Carries no [Authorize]. The log identity is the submitted "UserName".
        /// </summary>
        [HttpPost]
        [Route("GenerateLinkForgotPassword")]
        public UserDetails GenerateLinkForgotPassword([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["UserName"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _userManager.GenerateLinkForgotPassword(dictionary);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }

        [HttpPost]
        [Route("GetCultureForUser")]
        public UserDetails GetCultureForUser([FromBody] Dictionary<string, string> dictionary)
        {
            // The raw "UserId" string becomes the log user. Its Int32 conversion happens only
            // inside the try, so a FormatException there is logged.
            using (NLogger logger = new NLogger(dictionary["UserId"], dictionary["TenantCode"], MethodBase.GetCurrentMethod()))
            {
                try
                {
                    return _userManager.GetCultureForUser(Convert.ToInt32(dictionary["UserId"]), dictionary["TenantCode"]);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }

        [HttpPost]
        [Route("UpdateNewPassword")]
        public bool UpdateNewPassword([FromBody] Dictionary<string, string> dictionary)
        {
            // Only "UserId" and "TenantCode" reach the logger. The dictionary is left out of the
            // log context.
            using (NLogger logger = new NLogger(dictionary["UserId"], dictionary["TenantCode"], MethodBase.GetCurrentMethod()))
            {
                try
                {
                    // The manager's result is not inspected, so true means only that no exception
                    // was thrown.
                    _userManager.UpdateNewPassword(dictionary);
                    return true;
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
        [Route("ChangePassword")]
        public User ChangePassword([FromBody] Dictionary<string, string> dictionary)
        {
            // As with the other password actions, the dictionary is not handed to the logger.
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod()))
            {
                try
                {
                    return _userManager.ChangePassword(dictionary);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }

        [HttpPost]
        [Route("GenerateOTP")]
        public bool GenerateOTP([FromBody] Dictionary<string, string> dictionary)
        {
            // No [Authorize], and no dictionary in the log context. Needs "UserName" and
            // "TenantCode".
            using (NLogger logger = new NLogger(dictionary["UserName"], dictionary["TenantCode"], MethodBase.GetCurrentMethod()))
            {
                try
                {
                    return _userManager.GenerateOTP(dictionary);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }

        [HttpPost]
        [Route("ValidateSuperUser")]
        public bool ValidateSuperUser([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["UserName"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // Only "UserName" and "TenantCode" are forwarded. The full dictionary goes to
                    // the logger but is otherwise unused.
                    return _userManager.ValidateSuperUser(dictionary["UserName"], dictionary["TenantCode"]);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }
        #endregion

        #region Sessions and devices
        [Authorize]
        [HttpPost]
        [Route("InsertSessionData")]
        public int InsertSessionData([FromBody] UserSessionDetails sessionData)
        {
            // The body is a typed object, so an absent UserName or TenantCode arrives as null
            // rather than throwing as a missing dictionary key would. An empty body leaves
            // sessionData null and throws NullReferenceException here.
            using (NLogger logger = new NLogger(sessionData.UserName, sessionData.TenantCode, MethodBase.GetCurrentMethod(), sessionData))
            {
                try
                {
                    return _userManager.InsertSessionData(sessionData);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }

        [HttpPost]
        [Route("CheckLoginExist")]
        public int CheckLoginExist([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["UserName"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _userManager.CheckLoginExist(dictionary);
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
        [Route("SetDeviceToken")]
        public bool SetDeviceToken([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // Convert.ToInt32 turns a null "UserId" into 0. Token and device type pass
                    // through as strings.
                    return _userManager.SetDeviceToken(Convert.ToInt32(dictionary["UserId"]), dictionary["Token"], dictionary["DeviceType"], dictionary["TenantCode"]);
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
        [Route("SkipIntro")]
        public bool SkipIntro([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["UserName"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // "ShowIntro" goes through Convert.ToInt32, so a null value is sent as 0 and
                    // text such as "yes" throws FormatException.
                    return _userManager.SkipIntro(Convert.ToInt32(dictionary["ShowIntro"]), dictionary["UserName"], dictionary["TenantCode"]);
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
        [Route("SyncEmpName")]
        public bool SyncEmpName([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _userManager.SyncEmpName(dictionary);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }

        [HttpPost]
        [Route("TestConnection")]
        public bool TestConnection([FromBody] Dictionary<string, string> dictionary)
        {
            // No [Authorize], and no user is logged. Only "TenantCode" is read.
            using (NLogger logger = new NLogger("", dictionary["TenantCode"], MethodBase.GetCurrentMethod()))
            {
                try
                {
                    return _userManager.TestConnection(dictionary["TenantCode"]);
                }
                catch (Exception ex)
                {
                    logger.logError(ex);
                    throw;
                }
            }
        }
        #endregion

        #region Directory pickers
        [Authorize]
        [HttpPost]
        [Route("GetADUserList")]
        public List<ADUsers> GetADUserList([FromBody] Dictionary<string, string> dictionary)
        {
            // The on-premises AD picker logs under "EmployeeCode".
            using (NLogger logger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _userManager.GetADUserList(dictionary);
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
        [Route("GetAzureADUserList")]
        public List<AzureADUsers> GetAzureADUserList([FromBody] Dictionary<string, string> dictionary)
        {
            // The Azure AD pickers log under "CurrentUser", whereas the AD picker uses
            // "EmployeeCode". Clients must send the key that each action reads.
            using (NLogger logger = new NLogger(dictionary["CurrentUser"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _userManager.GetAzureADUserList(dictionary);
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
        [Route("GetAzureAdGroups")]
        public List<AzureADGroups> GetAzureAdGroups([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger logger = new NLogger(dictionary["CurrentUser"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _userManager.GetAzureAdGroups(dictionary);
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
