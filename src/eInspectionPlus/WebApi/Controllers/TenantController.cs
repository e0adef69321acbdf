/*
 * Exposes one GET endpoint that asks the injected TenantManager whether a route-supplied tenant
 * code is valid and returns that boolean as JSON.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using eInspectionPlus.Master;
using eInspectionPlus.Common;
using System.Reflection;
using Microsoft.Extensions.Options;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Data.Common;


namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/Tenant")]
    public class TenantController : Controller
    {
        private TenantManager _tenantManager;

        public TenantController(IOptions<DefaultSetting> defaultSetting, TenantManager tenantManager)
        {
            DefaultConfig config = new DefaultConfig(defaultSetting);
            _tenantManager = tenantManager;
        }

        //Get Method for TenantManager
        [HttpGet("{tenantCode}")]
        [Route("ValidateTenant/{tenantCode}")]
        public bool ValidateTenant([FromRoute]string tenantCode)
        {
            using NLogger logger = new("", tenantCode, MethodBase.GetCurrentMethod(), tenantCode);
            // This action carries no Authorize attribute. The logger gets an empty employee code
            // because only the tenant code is known from the route. Exceptions are logged and
            // rethrown as in the other controllers.
            try
            {
                return _tenantManager.ValidateTenant(tenantCode);
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }
    }
}
