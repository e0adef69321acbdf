/*
 * Exposes authorized POST endpoints under api/Transaction that translate a flat string dictionary
 * from the request body into positional arguments for two injected managers. TransactionManager
 * sets up the forms for a transaction and submits inspections. ServiceOrderManager checks
 * service-order history or existence and generates service orders. Required keys are read with the
 * dictionary indexer, so an absent one raises KeyNotFoundException; a few optional keys are tested
 * with ContainsKey and given defaults. Each action wraps its call in an NLogger scoped to
 * EmployeeCode and TenantCode, logs failures and rethrows them.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using eInspectionPlus.Transaction;
using Microsoft.AspNetCore.Authorization;
using eInspectionPlus.Common;
using System.Reflection;
using Microsoft.Extensions.Options;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Service;

namespace eInspectionPlus.WebApi.Controllers
{
    [Produces("application/json")]
    [Route("api/Transaction")]
    public class TransactionController : Controller
    {
        /// <summary>
        /// Serves SetFormsTransaction and both SubmitActivityInERP routes.
        /// </summary>
        private TransactionManager _objTransManager;
        /// <summary>
        /// Serves the service-order history, existence and creation routes.
        /// </summary>
        private ServiceOrderManager _objSOrderManager;

        public TransactionController(IOptions<DefaultSetting> defaultSetting, TransactionManager transactionManager, ServiceOrderManager objSOrderManager)
        {
            DefaultConfig config = new DefaultConfig(defaultSetting);
            _objTransManager = transactionManager;
            _objSOrderManager = objSOrderManager;
        }

        [Authorize]
        [HttpPost]
        [Route("SetFormsTransaction")]
        public Model.Application.FunctionList SetFormsTransaction([FromBody]Dictionary<string, string> dictionary)
        {
            using NLogger logger = new(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary);
            // Keys must be sent exactly as spelled here. This action reads TransactionId and
            // RentalPositionNo, while the submit actions read TransactionID and RentalPosNo.
            try
            {


                // ActivityTypeId and ActivityNo are parsed to 16-bit integers: "12" becomes 12, a
                // non-numeric string throws FormatException, and a value such as "40000" throws
                // OverflowException. Both exceptions are caught below, logged and rethrown.
                // Purpose is the only optional key and becomes an empty string when absent; every
                // other key must be present.
                return _objTransManager.SetFormsTransaction(dictionary["TransactionId"],
                                                                        dictionary["Company"],
                                                                        dictionary["ServiceCenter"],
                                                                        Convert.ToInt16(dictionary["ActivityTypeId"]),
                                                                        Convert.ToInt16(dictionary["ActivityNo"]),
                                                                        dictionary["CustomerId"],
                                                                        dictionary["UnitNo"],
                                                                        dictionary["SerialNo"],
                                                                        dictionary["ServiceOrderNo"],
                                                                        dictionary["RentalContractNo"],
                                                                        dictionary["RentalPositionNo"],
                                                                        dictionary["OldUnitNo"],
                                                                        dictionary["UserId"],
                                                                        dictionary["TenantCode"],
                                                                        dictionary.ContainsKey("Purpose")?dictionary["Purpose"]:"");
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }

        [Authorize]
        [HttpPost]
        [Route("SubmitActivityInERP_old")]
        public bool SubmitInspection_old([FromBody]Dictionary<string, string> dictionary)
        {
            using NLogger logger = new(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary);
            // The _old route keeps the same argument mapping as SubmitActivityInERP but returns
            // only a boolean flag instead of an inspection detail response.
            try
            {
                // RentalContractNo, RentalPosNo and SerialNo default to the string "0" when
                // absent, whereas MeterReading, MeterSequence and AppCurrentOffice are required.
                // ActivityNo stays a string here, unlike in SetFormsTransaction. EmployeeCode
                // serves both as logger context and as the first argument.
                return _objTransManager.SubmitInspection_old(dictionary["EmployeeCode"],
                                                                        dictionary["UnitNo"],
                                                                        dictionary["Company"],
                                                                        dictionary["ActivityNo"],
                                                                        dictionary["TransactionID"],
                                                                        dictionary["TenantCode"],
                                                                    dictionary["AppCurrentOffice"],
                                                                    dictionary.ContainsKey("RentalContractNo") ? dictionary["RentalContractNo"] : "0",
                                                                    dictionary.ContainsKey("RentalPosNo") ? dictionary["RentalPosNo"] : "0",
                                                                    dictionary["MeterReading"],
                                                                    dictionary["MeterSequence"],
                                                                    dictionary.ContainsKey("SerialNo") ? dictionary["SerialNo"] : "0");
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }

        [Authorize]
        [HttpPost]
        [Route("SubmitActivityInERP")]
        public Model.Application.InspDetailResponse SubmitInspection([FromBody] Dictionary<string, string> dictionary)
        {
            using NLogger logger = new(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary);
            try
            {
                // Reads the same keys with the same defaults as the _old action, so a body built
                // for one is accepted by the other; the manager here returns an
                // InspDetailResponse.
                return _objTransManager.SubmitInspection(dictionary["EmployeeCode"],
                                                                        dictionary["UnitNo"],
                                                                        dictionary["Company"],
                                                                        dictionary["ActivityNo"],
                                                                        dictionary["TransactionID"],
                                                                        dictionary["TenantCode"],
                                                                    dictionary["AppCurrentOffice"],
                                                                    dictionary.ContainsKey("RentalContractNo") ? dictionary["RentalContractNo"] : "0",
                                                                    dictionary.ContainsKey("RentalPosNo") ? dictionary["RentalPosNo"] : "0",
                                                                    dictionary["MeterReading"],
                                                                    dictionary["MeterSequence"],
                                                                    dictionary.ContainsKey("SerialNo") ? dictionary["SerialNo"] : "0");
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }

        [Authorize]
        [HttpPost]
        [Route("CheckServiceOrderHistory")]
        public Data.Local.Models.TrnServiceOrderHistory CheckServiceOrderHistory([FromBody]Dictionary<string, string> dictionary)
        {
            using NLogger logger = new(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary);
            try
            {
                // Only five keys are forwarded. ActivityNo is passed through as a string, and the
                // result is a local history record model rather than an application model.
                return _objSOrderManager.CheckServiceOrderHistory(dictionary["TransactionId"],
                                                                        dictionary["UnitNo"],
                                                                        dictionary["Company"],
                                                                        dictionary["ActivityNo"],
                                                                        dictionary["TenantCode"]);
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }

        [Authorize]
        [HttpPost]
        [Route("IsServiceOrderExist")]
        public Model.Application.FunctionList IsServiceOrderExist([FromBody]Dictionary<string, string> dictionary)
        {
            using NLogger logger = new(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary);
            try
            {
                // Adds Culture to the forwarded keys, which CheckServiceOrderHistory does not
                // take. The result is the same FunctionList type that SetFormsTransaction returns.
                return _objSOrderManager.CheckIfServiceOrderExists(dictionary["TransactionId"],
                                                                        dictionary["UnitNo"],
                                                                        dictionary["Company"],
                                                                        dictionary["Culture"],
                                                                        dictionary["ActivityNo"],
                                                                        dictionary["TenantCode"]);
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }

        [Authorize]
        [HttpPost]
        [Route("CreateServiceOrder")]
        public Model.Application.ServiceOrderDetails CreateServiceOrderAsync([FromBody]Dictionary<string, string> dictionary)
        {
            using NLogger logger = new(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary);
            try
            {
                // The manager call uses UserName and UserAction rather than EmployeeCode, yet
                // EmployeeCode must still be present because the logger reads it before the try.
                return _objSOrderManager.GenerateServiceOrder(dictionary["TransactionId"],
                                                                dictionary["UserName"],
                                                                dictionary["TenantCode"],
                                                                dictionary["UserAction"]);
            }
            catch (Exception ex)
            {
                logger.logError(ex);
                throw;
            }
        }
    }
}
