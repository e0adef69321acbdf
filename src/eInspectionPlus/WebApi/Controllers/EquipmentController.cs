/*
 * Exposes equipment, part, customer, model, rental and cycle-count operations as JSON endpoints
 * under api/Equipment, each a thin pass-through to the injected EquipmentManager. Nearly every
 * action reads a string dictionary or a typed request from the POST body and opens an NLogger
 * keyed by the caller's employee or user code and tenant code, with the current method and the
 * whole body. It then forwards to one manager method and returns that result unchanged. Failures
 * are written through that logger and rethrown so the framework still sees them, and disposing the
 * logger ends each call. The controller keeps no state between requests beyond the manager
 * reference.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Master;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace eInspectionPlus.WebApi.Controllers
{
    /// <summary>
    /// Every action's return value is serialized as JSON, and each route is api/Equipment/ followed
    /// by the action's own Route string.
    /// </summary>
    [Produces("application/json")]
    [Route("api/Equipment")]
    public class EquipmentController : Controller
    {
        /// <summary>
        /// Assigned once in the constructor from dependency injection and shared by all actions;
        /// the controller does no data work of its own.
        /// </summary>
        EquipmentManager _equipmentManager;
        /// <summary>
        /// Builds a DefaultConfig from the injected settings, then stores the manager for the
        /// actions to use.
        /// </summary>
        public EquipmentController(IOptions<DefaultSetting> defaultSetting, EquipmentManager equipmentManager)
        {
            var configDefault = new DefaultConfig(defaultSetting);
            _equipmentManager = equipmentManager;
        }


        /// <summary>
        /// Requires an authenticated caller. The body must carry EmployeeCode and TenantCode, which
        /// identify the log entries; any other keys are for EquipmentManager.findSerialNumbers to
        /// read, since the whole dictionary is passed on.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("findSerialNumbers")]
        public EquipmentListForSearch findSerialNumbers([FromBody] Dictionary<string, string> dictionary)
        {
            // The EmployeeCode and TenantCode lookups run before the try block, so a body missing
            // either key throws KeyNotFoundException that logError never records; the using block
            // disposes the logger whether the call returns or throws.
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.findSerialNumbers(dictionary);
                }
                catch (Exception Ex)
                {
                    // Records the failure against this request's logger context before the
                    // exception leaves the method.
                    nLogger.logError(Ex);
                    // A bare throw rethrows the same exception with its original stack trace, so
                    // the client gets a failed request rather than a null result.
                    throw;
                }
            }
        }

        /// <summary>
        /// Passes the whole body to findUnitByBarcode and returns the same EquipmentListForSearch
        /// type as the serial number and unit number searches.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("findUnitByBarcode")]
        public EquipmentListForSearch findUnitByBarcode([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.findUnitByBarcode(dictionary);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Unit number search with the same contract as findSerialNumbers; only the manager method
        /// called differs.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("findUnitNumbers")]
        public EquipmentListForSearch findUnitNumbers([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.findUnitNumbers(dictionary);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Part search returns PartListForSearch instead of an equipment list, and the body is
        /// forwarded whole.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("findPartNumbers")]
        public PartListForSearch findPartNumbers([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.findPartNumbers(dictionary);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }


        /// <summary>
        /// Customer search; the manager receives the full dictionary and yields a
        /// CustomerListForSearch.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("findCustomerNumbers")]
        public CustomerListForSearch findCustomerNumbers([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.findCustomerNumbers(dictionary);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The New endpoints sit beside their earlier counterparts on separate routes and call
        /// separate manager methods, so changing one leaves the other's behaviour as it was.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("findSerialNumbersNew")]
        public EquipmentListForSearch findSerialNumbersNew([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.findSerialNumbersNew(dictionary);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Counterpart of findUnitNumbers on its own route, forwarding to findUnitNumbersNew.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("findUnitNumbersNew")]
        public EquipmentListForSearch findUnitNumbersNew([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.findUnitNumbersNew(dictionary);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Counterpart of findCustomerNumbers, forwarding to findCustomerNumbersNew and returning
        /// the same list type.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("findCustomerNumbersNew")]
        public CustomerListForSearch findCustomerNumbersNew([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.findCustomerNumbersNew(dictionary);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns equipment details as an EquipmentDetailList; which keys identify the unit is
        /// decided by the manager from the dictionary it receives.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("getEquipmentByUnit")]
        public EquipmentDetailList getEquipmentByUnit([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.getEquipmentByUnit(dictionary);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Detail lookup for a part, forwarded whole and returned as a PartDetailList.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("getPartDetailsByPart")]
        public PartDetailList getPartDetailsByPart([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.getPartDetailsByPart(dictionary);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The route and action name are plural while the manager method is getEquipmentByCustomer,
        /// so renaming either side must keep this mapping.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("getEquipmentsByCustomer")]
        public EquipmentDetailList getEquipmentsByCustomer([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.getEquipmentByCustomer(dictionary);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Served at getEquipmentConfigurationByUnit, although the C# method is
        /// getEquipmentConfiguration and the manager call is getEquipmentConfigurationByRental.
        /// Unlike the search actions, it unpacks the body here: UnitNo, Company, CustomerCode,
        /// UserName and TenantCode are required, and a missing one throws KeyNotFoundException
        /// inside the try, where it is logged.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("getEquipmentConfigurationByUnit")]
        public EquipmentsRentalsLists getEquipmentConfiguration([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    // IsCycleCount is optional and is false when absent. When present,
                    // Convert.ToBoolean parses it without regard to case, so "true" or "True"
                    // gives true and "false" gives false. Any other text, such as "1" or "yes",
                    // throws FormatException, which is logged and rethrown.
                    return _equipmentManager.getEquipmentConfigurationByRental(dictionary["UnitNo"].ToString(), dictionary["Company"].ToString(), dictionary["CustomerCode"].ToString(), dictionary["UserName"].ToString(), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("IsCycleCount") ? Convert.ToBoolean(dictionary["IsCycleCount"]) : false));
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Unlike the other actions, this one has no Authorize attribute and no NLogger. filePath,
        /// callFrom and tenantCode come from the query string, and the last two default to empty
        /// strings when omitted. The manager builds the ActionResult itself, so the response type
        /// is whatever it returns.
        /// </summary>
        [HttpGet]
        [Route("GetThumbnailByLink")]
        public ActionResult GetThumbnailByLink([FromQuery] string filePath, [FromQuery] string callFrom = "", [FromQuery] string tenantCode = "")
        {
            try
            {
                return _equipmentManager.GetThumbnailByLink(filePath, callFrom, tenantCode);
            }
            catch (Exception)
            {
                // Rethrows unchanged; nothing is logged on this path.
                throw;
            }
        }

        /// <summary>
        /// Only UnitNo, Company, TenantCode, RentReady and ActivityType are passed on, all as raw
        /// strings. Interpreting RentReady and ActivityType is left to ChangeRentReady, and the
        /// boolean it returns becomes the response body.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ChangeRentReady")]
        public bool ChangeRentReady([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.ChangeRentReady(dictionary["UnitNo"], dictionary["Company"], dictionary["TenantCode"], dictionary["RentReady"], dictionary["ActivityType"]);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Category lookup filtered by SearchCriteria, which is required here; in GetLineOfBusiness
        /// it is optional.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProductCategories")]
        public ProductCategoryList GetProductCategories([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.getProductCategories(dictionary["Company"], dictionary["TenantCode"], dictionary["SearchCriteria"]);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Same Company, TenantCode and SearchCriteria contract as GetProductCategories, calling
        /// GetProductLine.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProductLine")]
        public ProductLineList GetProductLine([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.GetProductLine(dictionary["Company"], dictionary["TenantCode"], dictionary["SearchCriteria"]);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Manufacturer lookup with the same three required keys.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetManufacturer")]
        public ManufacturerList GetManufacturer([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.GetManufacturer(dictionary["Company"], dictionary["TenantCode"], dictionary["SearchCriteria"]);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }


        /// <summary>
        /// Route GetModelList calls the manager's GetModels with a search filter, whereas the
        /// action named GetModels below calls getModels without one. The two manager methods differ
        /// in name only by letter case, so keep them apart when editing.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetModelList")]
        public ProductModelList GetModelList([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.GetModels(dictionary["Company"], dictionary["TenantCode"], dictionary["SearchCriteria"]);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Passes the whole body to findModels, unlike the two model listings beside it, which
        /// unpack individual keys.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("findModels")]
        public ModelList findModels([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.findModels(dictionary);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The empty route binds this POST to api/Equipment itself. Beyond logging, only Company
        /// and TenantCode are used, and no search filter is sent.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("")]
        public ModelList GetModels([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.getModels(dictionary["Company"], dictionary["TenantCode"]);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// SearchCriteria is optional here and a missing key becomes an empty string; for example,
        /// a body with only EmployeeCode, TenantCode and Company still reaches the manager.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLineOfBusiness")]
        public LOBList GetLineOfBusiness([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.GetLineOfBusiness(dictionary["Company"], dictionary["TenantCode"], dictionary.ContainsKey("SearchCriteria") ? dictionary["SearchCriteria"] : "");
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The log is keyed by UserID rather than EmployeeCode, so a caller that sends only
        /// EmployeeCode fails before the try. SCCode is optional and defaults to an empty string.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetEquipmentOffice")]
        public List<EquipmentOffice> GetEquipmentOffice([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["UserID"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.GetEquipmentOffice(dictionary["Company"], dictionary["UserID"], dictionary["TenantCode"], dictionary.ContainsKey("SCCode") ? dictionary["SCCode"] : "");
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// All twelve keys are read inside the try and are required. EmployeeCode serves both as
        /// the log identity and as the first argument to UpdateRentalOffice.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateRentalContractOffice")]
        public bool UpdateRentalContractOffice([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.UpdateRentalOffice(dictionary["EmployeeCode"], dictionary["UnitNo"], dictionary["TransactionId"], dictionary["Culture"], dictionary["TimeZone"], dictionary["Email"], dictionary["PrevRentalOffice"], dictionary["Company"], dictionary["ActivityType"], dictionary["RentalContractNo"], dictionary["RentalPositionNo"], dictionary["TenantCode"]);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Calls UpdateRentalContractStatusInExtend with sixteen required keys and returns the
        /// resulting RentalInfo. RentalReturnDate is passed as the raw string, so any date parsing
        /// is left to the manager.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateRentalContractStatus")]
        public RentalInfo UpdateRentalContractStatus([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.UpdateRentalContractStatusInExtend(dictionary["Culture"], dictionary["Email"], dictionary["TimeZone"], dictionary["Company"], dictionary["ServiceCenter"], dictionary["CustomerCode"], dictionary["QuestionCode"], dictionary["Question"], dictionary["UnitNo"], dictionary["Answer"], dictionary["TransactionId"], dictionary["RentalContractNo"], dictionary["RentalPositionNo"], dictionary["EmployeeCode"], dictionary["TenantCode"], dictionary["RentalReturnDate"]);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Takes a typed UpdateMeterRequest instead of a dictionary; its EmployeeCode and
        /// TenantCode properties key the log, and the whole request object is both logged and
        /// forwarded.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateMeter")]

        public UpdateMeterResponse UpdateMeter([FromBody] UpdateMeterRequest updateRequest)
        {
            using (NLogger nLogger = new NLogger(updateRequest.EmployeeCode, updateRequest.TenantCode, MethodBase.GetCurrentMethod(), updateRequest))
            {
                try
                {
                    return _equipmentManager.UpdateMeter(updateRequest);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Also takes a typed request, but the log identity comes from UserId rather than
        /// EmployeeCode.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("QuickAddEquipment")]

        public AddEquipmentResponse QuickAddEquipment([FromBody] AddEquipmentRequest quickAddEquipmentRequest)
        {
            using (NLogger nLogger = new NLogger(quickAddEquipmentRequest.UserId, quickAddEquipmentRequest.TenantCode, MethodBase.GetCurrentMethod(), quickAddEquipmentRequest))
            {
                try
                {
                    return _equipmentManager.QuickAddEquipment(quickAddEquipmentRequest);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Single-unit cycle-count lookup, forwarded whole to getDetailsForCycleCount and returned
        /// in the search-list shape.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("getDetailsForCycleCount")]
        public EquipmentListForSearch getDetailsForCycleCount([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.getDetailsForCycleCount(dictionary);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Batch form of the cycle-count lookup. The BarcodeList body supplies EmployeeCode and
        /// TenantCode for logging, and the whole object goes to the manager, which returns a list
        /// of EquipmentListCycleCount.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("getMultipleDetailsForCycleCount")]
        public List<EquipmentListCycleCount> getMultipleDetailsForCycleCount([FromBody] BarcodeList barcodeList)
        {

            using (NLogger nLogger = new NLogger(barcodeList.EmployeeCode, barcodeList.TenantCode, MethodBase.GetCurrentMethod(), barcodeList))
            {
                try
                {
                    return _equipmentManager.getMultipleDetailsForCycleCount(barcodeList);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Saves one unit's count result from seven required keys. OwnerOffice, CurrentOffice and
        /// AppCurrentOffice are passed positionally in that order, so swapping them would save the
        /// wrong office values.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveCycleCountData")]
        public bool SaveCycleCountData([FromBody] Dictionary<string, string> dictionary)
        {
            using (NLogger nLogger = new NLogger(dictionary["EmployeeCode"], dictionary["TenantCode"], MethodBase.GetCurrentMethod(), dictionary))
            {
                try
                {
                    return _equipmentManager.SaveCycleCountData(dictionary["UnitNo"], dictionary["OwnerOffice"], dictionary["CurrentOffice"], dictionary["AppCurrentOffice"], dictionary["Company"], dictionary["EmployeeCode"], dictionary["TenantCode"]);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Each of the two batch save routes calls its own manager method of the same name, so the
        /// client chooses the behaviour by route.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveMultipleCycleCountData_old")]
        public List<EquipmentListCycleCount> SaveMultipleCycleCountData_old([FromBody] BarcodeList barcodeList)
        {
            using (NLogger nLogger = new NLogger(barcodeList.EmployeeCode, barcodeList.TenantCode, MethodBase.GetCurrentMethod(), barcodeList))
            {
                try
                {
                    return _equipmentManager.SaveMultipleCycleCountData_old(barcodeList);
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Batch save that takes the same BarcodeList body and returns the same list type as the
        /// _old route.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveMultipleCycleCountData")]
        public List<EquipmentListCycleCount> SaveMultipleCycleCountData([FromBody] BarcodeList barcodeList)
        {
            using (NLogger nLogger = new NLogger(barcodeList.EmployeeCode, barcodeList.TenantCode, MethodBase.GetCurrentMethod(), barcodeList))
            {
                try
                {
                    return _equipmentManager.SaveMultipleCycleCountData(barcodeList); ;
                }
                catch (Exception Ex)
                {
                    nLogger.logError(Ex);
                    throw;
                }
            }
        }
    }
}
