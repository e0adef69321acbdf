/*
 * Liveness probe: a GET to api/HealthCheckup/Ping returns a PingResult entry set to true without
 * calling any manager, so a response shows only that the host is serving requests; the action has
 * no Authorize attribute.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.WebUtilities;

namespace eInspectionPlus.WebApi.Controllers
{
    [Route("api/HealthCheckup")]
    [ApiController]
    public class HealthCheckupController : Controller
    {
        /// <summary>
        /// This method is used to check whether service is online or not.
        /// </summary>
        [HttpGet]
        [Route("Ping")]
        public Dictionary<string, bool> Ping()
        {
            Dictionary<string, bool> data = new Dictionary<string, bool>();
            try
            {
                data.Add("PingResult", true);

                return data;
            }
            catch (Exception ex)
            {
                data.Add("PingResult", false);
                return data;
            }
        }
    }
}
