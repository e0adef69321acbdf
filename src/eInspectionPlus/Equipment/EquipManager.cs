/*
 * Reads equipment and cycle-count data for one tenant and records cycle counts for scanned units.
 * Each public method resolves the tenant's data through TenantHelper, builds a DBHelper for the
 * SQL Server or ERP database, passes a DbParameter list to a stored procedure, and maps the rows
 * into model objects after trimming every text column. Equipment reads also translate status codes
 * through the supplied localization list and apply application settings to decide which units are
 * returned. Count submissions either save each unit through a stored procedure, or fetch per-unit
 * details and post each row to a BDE endpoint as an inspection queue entry, returning one success
 * flag per unit. Methods need no call order and share only the reassigned tenantHelper field.
 */
using eInspectionPlus.Master;
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
namespace eInspectionPlus.Equipment
{
    /// <summary>
    /// Each method rethrows any exception unchanged, so a failure partway through a loop loses the
    /// results built so far and callers must handle it.
    /// </summary>
    public class EquipManager
    {
        /// <summary>
        /// Gives the tenant-specific context that the save methods pass to LocalRepository.
        /// </summary>
        ConnectionSetting cs = new ConnectionSetting();
        /// <summary>
        /// Shared by all methods and replaced with a new TenantHelper at the start of each call; no
        /// method relies on a value left by an earlier call.
        /// </summary>
        TenantHelper tenantHelper;
        #region public Methods 

        /// <summary>
        /// Returns the units matching unit, company and customer, each localized and filtered by
        /// the IsTradeIn, ShowExpiredUnit and EnableCycleCount settings, with RentReady taken from
        /// a second result set. The two activity ids are passed straight to the procedure, and an
        /// empty or null reader gives an object with an empty list rather than null.
        /// </summary>
        public EquipmentConfigurationList getEquipmentConfiguration(string unitNo, string company, string custCode, string tenantCode, List<MstApplicationConfiguration> appconfigdetails, List<Localization> localization, int enableRR_ActivityId, int disableRR_ActivityId)
        {
            try
            {
                
                tenantHelper = new TenantHelper();
                var equipConfigObject = new EquipmentConfigurationList();
                var dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLSERVER);
                // Each setting is the first entry whose trimmed key equals the enum name; a
                // missing key gives null, which is passed on or compared as is.
                var istradeIn = appconfigdetails.Where(x => x.Key.Trim() == AppEnums.AppSettings.IsTradeIn.ToString()).Select(x => x.Value).FirstOrDefault();
                var rentalContract = appconfigdetails.Where(x => x.Key.Trim() == AppEnums.AppSettings.RentalContract.ToString()).Select(x => x.Value).FirstOrDefault();
                
                var ShowExpiredUnit = appconfigdetails.Where(x => x.Key.Trim() == AppEnums.AppSettings.ShowExpiredUnit.ToString()).Select(x => x.Value).FirstOrDefault();
                var enableCycleCount = appconfigdetails.Where(x => x.Key.Trim() == AppEnums.AppSettings.EnableCycleCount.ToString()).Select(x => x.Value).FirstOrDefault();
                // Created before the query, so callers get an empty list rather than null when no
                // rows come back.
                equipConfigObject.EquipmentConfList = new List<EquipmentConfiguration>();
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbHelper.GetParameter(DBParameter.UnitNo, unitNo),
                    dbHelper.GetParameter(DBParameter.CompanyName, company),
                    dbHelper.GetParameter(DBParameter.CustomerCode, custCode),
                    dbHelper.GetParameter(DBParameter.IsTradeInOn, istradeIn),
                    dbHelper.GetParameter(DBParameter.EnableRentReadyOnActivity, enableRR_ActivityId),
                    dbHelper.GetParameter(DBParameter.DisableRentReadyOnActivity, disableRR_ActivityId)
                };
                // The reader is disposed when the block ends, and it must stay open for both
                // result sets read below.
                using (DbDataReader dataReader = dbHelper.GetDataReader(DBProperty.GetEquipmentConfiguration, parameters, CommandType.StoredProcedure))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            // Each status column is matched against the trimmed ResourceKey
                            // values; a match yields the translated text, no match keeps the raw
                            // status, and an empty status becomes an empty string. For example, a
                            // status "Expired" with no matching key stays "Expired".
                            var equipConfig = new EquipmentConfiguration
                            {
                                ConfigurationCode = dataReader["CONFIGURATIONCODE"].ToString().Trim(),
                                UnitNo = dataReader["UNITNO"].ToString().Trim(),
                                BarcodeNo = dataReader["BARCODENO"].ToString().Trim(),
                                ModelCode = dataReader["MODELCODE"].ToString().Trim(),
                                ModelDesc = dataReader["MODELDESC"].ToString().Trim(),
                                SerialNo = dataReader["SERIALNO"].ToString().Trim(),
                                EquipmentType = dataReader["EQUIPMENTTYPE"].ToString().Trim(),
                                Description = dataReader["DESCRIPTION"].ToString().Trim(),
                                ProductCategory = dataReader["PRODUCTCATEGORY"].ToString().Trim(),
                                ProductCategoryDesc = dataReader["PRODUCTCATEGORYDESC"].ToString().Trim(),
                                Manufacturer = dataReader["MANUFACTURER"].ToString().Trim(),
                                ManufacturerDesc = dataReader["MANUFACTURERDESC"].ToString().Trim(),
                                PhysicalStatus = !string.IsNullOrEmpty(dataReader["PHYSICALSTATUS"].ToString().Trim()) ? (localization.Where(y => y.ResourceKey.Trim() == dataReader["PHYSICALSTATUS"].ToString().Trim()).Select(y => y.ResourceValue).FirstOrDefault() ?? dataReader["PHYSICALSTATUS"].ToString().Trim()) : "",
                                Status = !string.IsNullOrEmpty(dataReader["STATUS"].ToString().Trim()) ? (localization.Where(y => y.ResourceKey.Trim() == dataReader["STATUS"].ToString().Trim()).Select(y => y.ResourceValue).FirstOrDefault() ?? dataReader["STATUS"].ToString().Trim()) : "",
                                ParentUnit = dataReader["PARENTUNIT"].ToString().Trim(),
                                Company = dataReader["COMPANY"].ToString().Trim(),
                                FleetStatus = dataReader["FLEETSTATUS"].ToString().Trim(),
                                CustomerCode = dataReader["CUSTOMERCODE"].ToString().Trim(),
                                CustomerName = dataReader["CUSTOMERNAME"].ToString().Trim(),
                                CustomerAddress = dataReader["CUSTOMERADDRESS"].ToString().Trim(),
                                CustomerPhone = dataReader["CUSTOMERPHONE"].ToString().Trim(),
                                IsTradeUnit = dataReader["ISTRADEUNIT"].ToString().Trim(),
                                OldUnitNo = dataReader["OLDUNITNO"].ToString().Trim(),
                                ProductLine = dataReader["PRODUCTLINE"] == null ? "" : dataReader["PRODUCTLINE"].ToString().Trim(),
                                ProductLineDesc = dataReader["PRODUCTLINEDESC"] == null ? "" : dataReader["PRODUCTLINEDESC"].ToString().Trim(),                        
                            };

                            // Both settings are compared to the exact lowercase string "true", so
                            // any other value, including null or "True", leaves the expired filter
                            // on.
                            if (ShowExpiredUnit == "true" || enableCycleCount =="true")
                            {
                                equipConfigObject.EquipmentConfList.Add(equipConfig);
                            }
                            else if (equipConfig.PhysicalStatus.ToLower() != "expired")
                            {
                                equipConfigObject.EquipmentConfList.Add(equipConfig);
                            }
                        }
                        // Moves to the second result set, which holds the RentReady value.
                        dataReader.NextResult();//this will call the second SQL statement if there is any.
                        // Each row of the second set writes its RentReady to every unit in the
                        // list, so after several rows all units carry the value of the last one;
                        // with an empty list nothing is read.
                        while (dataReader.Read() && equipConfigObject.EquipmentConfList.Count() > 0)
                        {
                            equipConfigObject.EquipmentConfList.ForEach(x => { x.RentReady = dataReader["RentReady"].ToString().Trim(); });
                        }
                    }
                }             
                return equipConfigObject;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads cycle-count order lines for a unit, company and customer from the ERP database and
        /// returns them as a list, empty when no rows match. userName is not sent to the procedure.
        /// </summary>
        public List<CycleCountOrderDetails> getCycleCountOrderDetails(string unitNo, string company, string custCode, string tenantCode, string userName)
        {
            try
            {
                tenantHelper = new TenantHelper();
                var cycleCountOrders = new List<CycleCountOrderDetails>();
                // Unlike the other methods this one queries the ERP database type.
                var dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.ERP);
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbHelper.GetParameter(DBParameter.UnitNo, unitNo),
                    dbHelper.GetParameter(DBParameter.CompanyName, company),
                    dbHelper.GetParameter(DBParameter.CustomerCode, custCode)
                };
                using (DbDataReader dataReader = dbHelper.GetDataReader(DBProperty.GetCycleCountOrderDetails, parameters, CommandType.StoredProcedure))
                {
                    // A NULL OrderDate or CreatedDate makes Convert.ToDateTime throw, which ends
                    // the whole read and rethrows.
                    while (dataReader.Read())
                    {
                        cycleCountOrders.Add(new CycleCountOrderDetails
                        {
                            OrderNo = dataReader["OrderNo"].ToString().Trim(),
                            OrderDate = Convert.ToDateTime(dataReader["OrderDate"]),
                            CountNo = dataReader["CountNo"].ToString().Trim(),
                            EquipmentOffice = dataReader["EquipmentOffice"].ToString().Trim(),
                            OrderSet = dataReader["OrderSet"].ToString().Trim(),
                            CycleCountPosition = dataReader["CycleCountPosition"].ToString().Trim(),
                            UnitNo = dataReader["UnitNo"].ToString().Trim(),
                            SerialNo = dataReader["SerialNo"].ToString().Trim(),
                            LineStatus = dataReader["LineStatus"].ToString().Trim(),
                            CreatedDate = Convert.ToDateTime(dataReader["CreatedDate"]),
                            CreatedBy = dataReader["CreatedBy"].ToString().Trim()
                        });
                    }
                }
                return cycleCountOrders;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Saves one unit's count, passing the ERP owner and current offices and the office chosen
        /// in the app, and reports success from the affected-row count.
        /// </summary>
        public bool SaveCycleCountData(string unitNo,
                                        string ownerOffice,
                                        string currentOffice,
                                        string appCurrentOffice,
                                        string company,
                                        string employeeCode,
                                        string tenantCode)
        {
            try
            {
                
                LocalRepository objRepo = new LocalRepository(cs.SetContext(tenantCode));
                tenantHelper = new TenantHelper();
                var dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLSERVER);
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbHelper.GetParameter(DBParameter.UnitNo, unitNo),
                    dbHelper.GetParameter(DBParameter.ErpOwnerOffice, ownerOffice),
                    dbHelper.GetParameter(DBParameter.ErpCurrentOffice, currentOffice),
                    dbHelper.GetParameter(DBParameter.AppCurrentOffice, appCurrentOffice),
                    dbHelper.GetParameter(DBParameter.EmpCode, employeeCode),
                    dbHelper.GetParameter(DBParameter.CompanyName, company)
                };
               // The procedure's reported row count decides the result.
               int result =  dbHelper.ExecuteNonQuery(DBProperty.SaveCycleCountDeatils, parameters, CommandType.StoredProcedure);
                // True only when exactly one row is reported; zero, several or a negative count
                // all give false.
                return result == 1 ? true : false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Saves each scanned unit through the same stored procedure as SaveCycleCountData and
        /// returns one entry per unit, keyed by unit number. Employee code and company come from
        /// the list, while the offices come from each request.
        /// </summary>
        public List<EquipmentListCycleCount> SaveMultipleCycleCountData_old(BarcodeList barcodeList)
        {
            try
            {
                // Reused for every unit; each pass overwrites it before it is read.
                int result = 0;
                List<EquipmentListCycleCount> CC_List = new List<EquipmentListCycleCount>();
                LocalRepository objRepo = new LocalRepository(cs.SetContext(barcodeList.TenantCode));
                tenantHelper = new TenantHelper();
                var tenantData = tenantHelper.GetTenantData(barcodeList.TenantCode);
                foreach (var barcodeRequest in barcodeList.BarcodeReq)
                {
                    EquipmentListCycleCount CC_Submit = new EquipmentListCycleCount();
                    // A new DBHelper is made per unit from the tenant data fetched once before the
                    // loop.
                    var dbHelper = new DBHelper(tenantData, DBHelper.DatabaseType.SQLSERVER);
                    List<DbParameter> parameters = new List<DbParameter>
                {
                    dbHelper.GetParameter(DBParameter.UnitNo, barcodeRequest.UnitNo),
                    dbHelper.GetParameter(DBParameter.ErpOwnerOffice, barcodeRequest.OwnerOffice),
                    dbHelper.GetParameter(DBParameter.ErpCurrentOffice, barcodeRequest.CurrentOffice),
                    dbHelper.GetParameter(DBParameter.AppCurrentOffice, barcodeRequest.AppCurrentOffice),
                    dbHelper.GetParameter(DBParameter.EmpCode, barcodeList.EmployeeCode),
                    dbHelper.GetParameter(DBParameter.CompanyName, barcodeList.Company)
                };
                    result = dbHelper.ExecuteNonQuery(DBProperty.SaveCycleCountDeatils, parameters, CommandType.StoredProcedure);
                    CC_Submit.key = barcodeRequest.UnitNo;
                    // As in SaveCycleCountData, only a count of exactly one marks the unit as
                    // submitted.
                    CC_Submit.IsSubmitted = (result == 1 ? true : false);
                    CC_List.Add(CC_Submit);
                }
                return CC_List;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// For each scanned unit, reads its count details through a stored procedure, posts each
        /// row to the BDE CreateInspDetail endpoint and collects one result per row. A unit with
        /// several detail rows therefore yields several entries, and a unit with none yields a
        /// single failed entry without an error text.
        /// </summary>
        public List<EquipmentListCycleCount> SaveMultipleCycleCountData(BarcodeList barcodeList)
        {
            try
            {
                var ErpErrorMsg = string.Empty; var lang = string.Empty;
                LocalizationManager localizationMgr = new LocalizationManager();
                List<EquipmentListCycleCount> CC_List = new List<EquipmentListCycleCount>();
                LocalRepository objRepo = new LocalRepository(cs.SetContext(barcodeList.TenantCode));
                tenantHelper = new TenantHelper();
                var tenantData = tenantHelper.GetTenantData(barcodeList.TenantCode);
                // The user's culture picks the language of every error message; if no user is
                // found, lang stays empty for the localization lookups.
                MstUser objUser = objRepo.GetUserByEmployeeCode(barcodeList.EmployeeCode, barcodeList.TenantCode);
                if (objUser != null) { lang = objUser.Culture; }
                foreach (var barcodeRequest in barcodeList.BarcodeReq)
                {
                    EquipmentListCycleCount CC_Submit = new EquipmentListCycleCount();
                    var dbHelper = new DBHelper(tenantData, DBHelper.DatabaseType.SQLSERVER);
                    List<DbParameter> parameters = new List<DbParameter>
                {
                    dbHelper.GetParameter(DBParameter.UnitNo, barcodeRequest.UnitNo),
                    dbHelper.GetParameter(DBParameter.ErpOwnerOffice, barcodeRequest.OwnerOffice),
                    dbHelper.GetParameter(DBParameter.ErpCurrentOffice, barcodeRequest.CurrentOffice),
                    dbHelper.GetParameter(DBParameter.AppCurrentOffice, barcodeRequest.AppCurrentOffice),
                    dbHelper.GetParameter(DBParameter.EmpCode, barcodeList.EmployeeCode),
                    dbHelper.GetParameter(DBParameter.CompanyName, barcodeList.Company)
                };
                    // The same six parameters as the save procedure are sent, but this call reads
                    // rows instead of writing.
                    using (DbDataReader dataReader = dbHelper.GetDataReader(DBProperty.GetCycleCountDeatils, parameters, CommandType.StoredProcedure))
                    {
                        if (dataReader != null && dataReader.HasRows)
                        {
                            while (dataReader.Read())
                            {
                                // A fresh result object per row, so a row's outcome never inherits
                                // the key or error of the row before.
                                CC_Submit = new EquipmentListCycleCount();
                                inspectionQueue queue = new inspectionQueue();
                                CreateInspDetailRequest createInspDetailRequest = new CreateInspDetailRequest();

                                EnspectionDetailsRequest inspectionDetailsRequest = new EnspectionDetailsRequest();
                                queue.unitNumber = barcodeRequest.UnitNo;
                                queue.sequence = Convert.ToInt32(dataReader["Sequence"]);
                                // Stamped with the current UTC time at the moment each row is
                                // built.
                                queue.dateTime = DateTime.UtcNow;
                                queue.type = Convert.ToInt32(dataReader["TransactionType"]);
                                queue.employee = barcodeList.EmployeeCode;
                                queue.transactionNumber = "0";
                                queue.currentOffice = barcodeRequest.CurrentOffice;
                                queue.currentMeter = Convert.ToDouble(dataReader["MeterReading"]);
                                queue.meterSequence = Convert.ToInt32(dataReader["MeterSequence"]);
                                queue.rentReady = Convert.ToInt32(dataReader["RentReady"]);
                                queue.ownerOffice = barcodeRequest.OwnerOffice;
                                queue.cycleCountOffice = barcodeRequest.AppCurrentOffice;
                                // The remaining order and transfer fields are fixed values sent
                                // unchanged for every row.
                                queue.countNumber = 0;
                                queue.cycleOrderProcessed = 2;
                                queue.message = "";
                                queue.serialNumber = Convert.ToString(dataReader["SerialNumber"]);
                                // Marks the queue entry as coming from a cycle count.
                                queue.origin = (int)AppEnums.Inspection_Origin.CYCLECOUNT;
                                queue.orderNumber = "";
                                queue.orderPosition = 0;
                                queue.orderSequence = 0;
                                queue.transferOrder = "";
                                queue.transferOrderSet = 0;
                                queue.transferOrderProcessed = 2;

                                createInspDetailRequest.inspectionQueue = queue;
                                inspectionDetailsRequest.createInspDetailRequest = createInspDetailRequest;
                                // The queue is wrapped twice so the JSON nests as
                                // createInspDetailRequest, then inspectionQueue.
                                var json = Newtonsoft.Json.JsonConvert.SerializeObject(inspectionDetailsRequest);
                                string BDEURL = objRepo.getBDEUrl(barcodeList.Company, "CreateInspDetail", barcodeList.TenantCode).URL;
                                // Adds the company as a query argument unless the URL already has
                                // "&company=" plus that company in any case; for company "AB", a
                                // URL ending in "?x=1" becomes "?x=1&Company=AB". An empty URL is
                                // left as it is.
                                if (!string.IsNullOrEmpty(BDEURL) && !BDEURL.ToLower().Contains(("&company=" + barcodeList.Company).ToLower())) { BDEURL = BDEURL + "&Company=" + barcodeList.Company; }
                                var response = RestClientAPI.MakeRequest(json, BDEURL, "", true);
                                // An empty or null reply fails the row with a localized label and
                                // a localized null-response message.
                                if (string.IsNullOrEmpty(response))
                                {
                                    var ErroReponse = localizationMgr.GetLocalizationForKey("eInspectionDetails", lang, barcodeList.TenantCode) + ": " + localizationMgr.GetLocalizationForKey("lbl_BDE_response_is_null", lang, barcodeList.TenantCode);
                                    CC_Submit.key = barcodeRequest.UnitNo;
                                    CC_Submit.IsSubmitted = false;
                                    CC_Submit.Error = ErroReponse;
                                }
                                else if (response.ToLower().Contains("<exception>") && response.ToLower().Contains("</exception>"))
                                {
                                    ErpErrorMsg = localizationMgr.GetLocalizationForKey("eInspectionDetails", lang, barcodeList.TenantCode) + ": " + response.Replace("<exception>", string.Empty).Replace("</exception>", string.Empty).Replace("<Exception>", string.Empty).Replace("</Exception>", string.Empty);
                                    // Any message containing "internal server error" is replaced
                                    // by the key "GenericBDEerror" instead of the raw text.
                                    ErpErrorMsg = ErpErrorMsg.Trim().ToLower().Contains("internal server error") ? "GenericBDEerror" : ErpErrorMsg;

                                    CC_Submit.key = barcodeRequest.UnitNo;
                                    CC_Submit.IsSubmitted = false;
                                    CC_Submit.Error = ErpErrorMsg;
                                }
                                else if (response.ToLower().Contains("<error>") && response.ToLower().Contains("</error>"))
                                {
                                    ErpErrorMsg = localizationMgr.GetLocalizationForKey("eInspectionDetails", lang, barcodeList.TenantCode) + ": " + response.Replace("<error>", string.Empty).Replace("</error>", string.Empty).Replace("<Error>", string.Empty).Replace("</Error>", string.Empty);
                                    ErpErrorMsg = ErpErrorMsg.Trim().ToLower().Contains("internal server error") ? "GenericBDEerror" : ErpErrorMsg;

                                    CC_Submit.key = barcodeRequest.UnitNo;
                                    CC_Submit.IsSubmitted = false;
                                    CC_Submit.Error = ErpErrorMsg;
                                }
                                else
                                {
                                    // Only replies without exception or error tags reach JSON
                                    // parsing; text that is not valid JSON makes the deserializer
                                    // throw and ends the whole call.
                                    EnspectionDetailsResponse ResponseObj = Newtonsoft.Json.JsonConvert.DeserializeObject<EnspectionDetailsResponse>(response);
                                    // If the parsed reply lacks the response or its queue, neither
                                    // branch runs and the entry is added with its key and flags
                                    // left at the new object's values.
                                    if (ResponseObj != null && ResponseObj.createInspDetailResponse != null && ResponseObj.createInspDetailResponse.inspectionQueue != null)
                                    {
                                        // A processResult of 0 fails the row, and any other value
                                        // counts as submitted; for example, 1 marks the unit as
                                        // sent.
                                        if (ResponseObj.createInspDetailResponse.inspectionQueue.processResult == 0)
                                        {
                                            CC_Submit.key = barcodeRequest.UnitNo;
                                            CC_Submit.IsSubmitted = false;
                                            var ErrorMsg = ResponseObj.createInspDetailResponse.inspectionQueue.error;
                                            var Resultvalue = "";
                                            // With no error text from BDE the localized
                                            // "SomethingWentWrong" message is used; otherwise the
                                            // BDE error is prefixed with the localized label.
                                            if (string.IsNullOrEmpty(ErrorMsg))
                                            {
                                                Resultvalue = localizationMgr.GetLocalizationForKey("SomethingWentWrong", lang, barcodeList.TenantCode);

                                                CC_Submit.Error = Resultvalue;
                                            }
                                            else
                                            {
                                                Resultvalue = localizationMgr.GetLocalizationForKey("eInspectionDetails", lang, barcodeList.TenantCode)+ ": "+ErrorMsg;
                                                CC_Submit.Error = Resultvalue;
                                            }
                                        }
                                        else
                                        {
                                            CC_Submit.key = barcodeRequest.UnitNo;
                                            CC_Submit.IsSubmitted = true;
                                        }
                                    }
                                }
                                // Added once for every detail row, whatever branch handled the
                                // reply.
                                CC_List.Add(CC_Submit);
                            }
                        }
                        else
                        {
                            // Reached when the reader is empty; the unit is reported as not
                            // submitted and has no error text.
                            CC_Submit.key = barcodeRequest.UnitNo;
                            CC_Submit.IsSubmitted = false;
                            CC_List.Add(CC_Submit);
                        }
                    }
                }


                return CC_List;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion public Methods
    }
}
