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
    /// <summary>
    /// Tenant endpoints that list and update OTP users. Both require an authenticated caller.
    /// </summary>
    [Produces("application/json")]
    [Route("api/OTPUsers")]
    public class OTPUsersController : Controller
    {
        private readonly OTPUserManager _otpUserManager;

        public OTPUsersController(OTPUserManager otpUserManager)
        {
            _otpUserManager = otpUserManager;
        }

        [Authorize]
        [HttpPost]
        [Route("GetOTPUsers")]
        public List<OTPUserDetails> GetOTPUsers([FromBody] Dictionary<string, string> dictionary)
        {
            // The log user comes from "CurrentUser", not "EmployeeCode". If a key is missing, the
            // indexer throws KeyNotFoundException here, outside the try, so logError does not
            // record it.
            using (NLogger logger = new NLogger(dictionary["CurrentUser"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _otpUserManager.GetOTPUsers(dictionary["TenantCode"], dictionary["CurrentUser"]);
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
        [Route("UpdateOTPUsers")]
        public string UpdateOTPUsers([FromBody] Dictionary<string, object> dictionary)
        {
            // This action takes its log user from "UserName". A null value makes ToString throw
            // before the try block is entered.
            using (NLogger logger = new NLogger(dictionary["UserName"].ToString(), dictionary["TenantCode"].ToString(), MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _otpUserManager.UpdateOTPUsers(dictionary);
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
