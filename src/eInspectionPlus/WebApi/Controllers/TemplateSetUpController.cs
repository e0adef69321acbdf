/*
 * Exposes template setup operations as authorized POST endpoints under api/TemplateSetUp. Each
 * endpoint hands its JSON body to the injected TemplateSetUpManager and returns the manager's
 * result as JSON. Most actions receive a flat string dictionary and pass it on whole. Save and
 * Update instead unpack a serialized TemplateSetUp from the dictionary's TemplateSetUp key. Every
 * action opens an NLogger scoped to the request's employee and tenant codes, logs any exception
 * from the manager, and rethrows it so the framework still produces the error response.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Master;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using eInspectionPlus.Common;
using System.Reflection;
using Newtonsoft.Json;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/TemplateSetUp")]
    public class TemplateSetUpController : Controller
    {

        /// <summary>
        /// Injected through the constructor; every action delegates its work here and adds no logic
        /// of its own.
        /// </summary>
        private TemplateSetUpManager _templateManager;

        public TemplateSetUpController(TemplateSetUpManager templateManager)
        {
            _templateManager = templateManager;
        }

        [Authorize]
        [HttpPost]
        [Route("GetTemplatesList")]
        public List<TemplateSetUp> GetTemplatesList([FromBody]Dictionary<string, object> dictionary)
        {
            using NLogger logger = new(dictionary["EmployeeCode"].ToString(), dictionary["TenantCode"].ToString(), MethodBase.GetCurrentMethod(), dictionary);
            // EmployeeCode and TenantCode are read before this try, so a body missing either key
            // fails with KeyNotFoundException and is never passed to logError. Values arrive as
            // object here, unlike the other actions, so they are converted with ToString for the
            // logger, and a null value throws before the manager is called.
            try
            {
                // The whole dictionary, logging keys included, is passed on unchanged.
                return _templateManager.GetTemplatesList(dictionary);
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                // A bare throw keeps the original stack trace, so callers see the manager's
                // exception rather than one raised here.
                throw;
            }
        }

        [Authorize]
        [HttpPost]
        [Route("Add")]
        public TemplateSetUp Add([FromBody]Dictionary<string, string> dictionary)
        {
            using NLogger logger = new(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary);
            try
            {
                // Add, Edit, GetAction, GetTemplateAttributes, GetServiceCenter and Delete share
                // this shape: the raw string dictionary passes straight through, and only the
                // manager method and its return value differ.
                return _templateManager.Add(dictionary);
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }


        [Authorize]
        [HttpPost]
        [Route("Edit")]
        public TemplateSetUp Edit([FromBody]Dictionary<string, string> dictionary)
        {
            using NLogger logger = new(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary);
            
            try
            {
                return _templateManager.Edit(dictionary);
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }

        [Authorize]
        [HttpPost]
        [Route("GetAction")]
        public TemplateSetUp GetAction([FromBody]Dictionary<string, string> dictionary)
        {
            using NLogger logger = new(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary);
            try
            {
                return _templateManager.GetAction(dictionary);
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }

        [Authorize]
        [HttpPost]
        [Route("GetTemplateAttributes")]
        public TemplateSetUp GetTemplateAttributes([FromBody]Dictionary<string, string> dictionary)
        {
            using NLogger logger = new(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary);
            try
            {
                return _templateManager.GetTemplateAttributes(dictionary);
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }

        [Authorize]
        [HttpPost]
        [Route("GetServiceCenter")]
        public TemplateSetUp GetServiceCenter([FromBody]Dictionary<string, string> dictionary)
        {
            using NLogger logger = new(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary);
            try
            {
                return _templateManager.GetServiceCenter(dictionary);
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }

        [Authorize]
        [HttpPost]
        [Route("Save")]
        public TemplateSetUp Save([FromBody]Dictionary<string, string> reqDictionary)
        {
            // The TemplateSetUp entry holds the template as a JSON string inside the JSON body, so
            // it is deserialized a second time here. A missing key or malformed JSON throws before
            // the try and is not logged.
            TemplateSetUp templateSetUp = JsonConvert.DeserializeObject<TemplateSetUp>(reqDictionary["TemplateSetUp"].ToString());
            
            using NLogger logger = new(templateSetUp.EmployeeCode, templateSetUp.TenantCode, MethodBase.GetCurrentMethod(), templateSetUp);
            // Logger context comes from the deserialized object's EmployeeCode and TenantCode
            // properties rather than from top-level dictionary keys. The typed object, not the raw
            // dictionary, is both logged and passed to the manager.
            try
            {
                return _templateManager.Save(templateSetUp);
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }

        [Authorize]
        [HttpPost]
        [Route("Update")]
        public TemplateSetUp Update([FromBody] Dictionary<string, string> reqDictionary)
        {
            // Same two-step unpacking as Save; only the manager method differs.
            TemplateSetUp templateSetUp = JsonConvert.DeserializeObject<TemplateSetUp>(reqDictionary["TemplateSetUp"].ToString());
            
            using NLogger logger = new(templateSetUp.EmployeeCode, templateSetUp.TenantCode, MethodBase.GetCurrentMethod(), templateSetUp);
            try
            {
                return _templateManager.Update(templateSetUp);
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }

        [Authorize]
        [HttpPost]
        [Route("Delete")]
        public void Delete([FromBody]Dictionary<string, string> dictionary)
        {
            using NLogger logger = new(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary);
            try
            {
                // Delete returns nothing, so a successful call yields an empty response body;
                // failures still surface through the rethrow.
                _templateManager.Delete(dictionary);
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }
    }
}
