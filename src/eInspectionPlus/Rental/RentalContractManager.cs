using eInspectionPlus.Master;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using eInspectionPlus.BDE.Equipment;
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Equipment;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Rental;
using eInspectionPlus.Notification;
using ActivityInfo = eInspectionPlus.Model.Application.Activity;



namespace eInspectionPlus.Rental
{
    /// <summary>
    /// Builds rental contract views from BDE endpoints and the tenant's local repository, and
    /// pushes rental status and office updates back. tenantHelper is replaced on every call that
    /// needs a tenant connection.
    /// </summary>
    public class RentalContractManager


    {
        private ConnectionSetting cs = new ConnectionSetting();

        private LocalizationManager localizationManager = new LocalizationManager();
        private NotificationManager notificationManager = new NotificationManager();

        private TenantHelper tenantHelper;

        #region GetRentalContractHeader

        /// <summary>
        /// Returns an empty RentalInfoLists without calling BDE unless both the customer code and
        /// the contract number are set. A failed header lookup returns before the lines are
        /// requested.
        /// </summary>
        public RentalInfoLists GetRentalContractInfo(string unitNo, string company, string tenantCode,
            RentalInfo rentalInfo, string username, List<MstApplicationConfiguration> allAppConfigs,
            List<eInspectionPlus.Model.Common.Localization> allLocalizations, int EnableRRAct, int DisableRRAct)
        {
            try
            {
                var localRepository = new LocalRepository(cs.SetContext(tenantCode));
                var retalInfoLists = new RentalInfoLists();

                if (rentalInfo != null && !string.IsNullOrEmpty(rentalInfo.CustomerCode) &&
                    !string.IsNullOrEmpty(rentalInfo.RentalContractNo))
                {
                    List<RentalSales> rentalSalesList = null;
                    var url = localRepository.getBDEUrl(company, "RentalOrderHistory", tenantCode).URL;
                    var bdeManager = new BDEManager();
                    GetRentalSalesOrderResponse rentalOrderHistory = bdeManager.GetRentalOrderHistory(company, url,
                        rentalInfo.RentalContractNo, rentalInfo.CustomerCode);

                    if (rentalOrderHistory != null && rentalOrderHistory.ESAOrderHistory != null &&
                        rentalOrderHistory.ESAOrderHistory.rentalContract != null)
                    {
                        rentalSalesList = new List<RentalSales>();
                        var rental = new RentalSales();
                        rental.ContractNo = rentalOrderHistory.ESAOrderHistory.rentalContract.contractNo;
                        // A null or empty date stays null. Other values are parsed with the
                        // current thread culture.
                        if (rentalOrderHistory.ESAOrderHistory.rentalContract.startDate != null &&
                            rentalOrderHistory.ESAOrderHistory.rentalContract.startDate != string.Empty)
                            rental.PlannedStartDate =
                                Convert.ToDateTime(rentalOrderHistory.ESAOrderHistory.rentalContract.startDate);
                        else
                            rental.PlannedStartDate = null;

                        if (rentalOrderHistory.ESAOrderHistory.rentalContract.endDate != null &&
                            rentalOrderHistory.ESAOrderHistory.rentalContract.endDate != string.Empty)
                            rental.PlannedEndDate =
                                Convert.ToDateTime(rentalOrderHistory.ESAOrderHistory.rentalContract.endDate);
                        else
                            rental.PlannedEndDate = null;

                        rental.Status = rentalOrderHistory.ESAOrderHistory.rentalContract.status;

                        // Customer name will be setted based on the unit customer name that is return from BDE.

                        if (string.IsNullOrEmpty(rentalInfo.Customer))
                        {
                            var customerEquip = new List<EquipmentInfo>();

                            // Looked up only when the caller supplied no customer name. Unit
                            // numbers are compared trimmed, and the last match wins.
                            customerEquip = GetEquipmentConfiguration(unitNo, company, tenantCode, username, allAppConfigs, allLocalizations, EnableRRAct, DisableRRAct,  rentalInfo.CustomerCode);

                            if (customerEquip != null)

                                foreach (var custEquip in customerEquip)
                                    if (custEquip.UnitNo.Trim() == unitNo.Trim())
                                        rental.CustomerName = custEquip.CustomerName.ToString();
                        }
                        else
                        {
                            rental.CustomerName = rentalInfo.Customer;
                        }


                        rental.CustomerCode = rentalInfo.CustomerCode;
                        rentalSalesList.Add(rental);
                        retalInfoLists.RentalOrderHeader = rentalSalesList;
                    }
                    else
                    {
                        // An internal server error from BDE is reported as the generic key instead
                        // of its raw text.
                        retalInfoLists.integratorError = rentalOrderHistory.ErrorMessage.Trim().ToLower().Contains("internal server error")
                            ? "GenericBDEerror"
                            : rentalOrderHistory.ErrorMessage.Trim();
                        retalInfoLists.isIntegratorError = rentalOrderHistory.isError;
                    }

                    if (retalInfoLists != null && retalInfoLists.isIntegratorError)
                        return retalInfoLists;

                    List<RentalLines> rentalLinesList = null;
                    var totalRecords = 0;
                    var isTheUnitInContract = false;

                    var returnedUnits = 0;
                    // The caller's set number is passed here, whereas the status update below
                    // always asks for set 0.
                    url = localRepository.getBDEUrl(company, "RentalContractLines", tenantCode).URL;
                    var rentalOrderLines = bdeManager.GetRentalContractLines(company, url,
                        rentalInfo.RentalContractNo, rentalInfo.SetNo);

                    if (rentalOrderLines != null && rentalOrderLines.rentalContractLineField != null &&
                        rentalOrderLines.rentalContractLineField.Count > 0)
                    {
                        rentalLinesList = new List<RentalLines>();
                        totalRecords = rentalOrderLines.rentalContractLineField.Count;

                        var activityLineStatusMapping = localRepository.getActivityLineStatusMapping(tenantCode);
                        var mstAppConfigsIDM = allAppConfigs.Where(x => x.GroupName == "IDM").ToList();


                        for (var line = 0; line < totalRecords; line++)
                        {
                            var lineStatus = rentalOrderLines.rentalContractLineField[line].rentalStatusField.Trim().ToLower();
                            var itemType = rentalOrderLines.rentalContractLineField[line].rentalLineTypeField.Trim().ToLower();

                            // No bundle in Database
                            if (itemType.ToLower() == "model" || itemType.ToLower() == "attachment")
                                if (lineStatus.ToLower() == "delivered" || lineStatus.ToLower() == "linked to delivery")
                                {
                                    // Exact, case-sensitive comparison without trimming, unlike
                                    // the trimmed matching used for equipment below.
                                    if (unitNo == rentalOrderLines.rentalContractLineField[line].rentalUnitNumberField)
                                        isTheUnitInContract = true;

                                    var line_ = new RentalLines();
                                    line_.StockNo = rentalOrderLines.rentalContractLineField[line].rentalUnitNumberField;

                                    line_.Model = rentalOrderLines.rentalContractLineField[line].rentalModelCodeField;
                                    line_.ModelDesc = rentalOrderLines.rentalContractLineField[line].rentalModelDescriptionField;
                                    line_.Manufacturer = rentalOrderLines.rentalContractLineField[line].rentalManufacturerField;

                                    if (!string.IsNullOrEmpty(rentalOrderLines.rentalContractLineField[line].rentalStartDateField))
                                        line_.PlannedDeliveryDate =
                                            Convert.ToDateTime(rentalOrderLines.rentalContractLineField[line]
                                                .rentalStartDateField);
                                    else
                                        line_.PlannedDeliveryDate = null;
                                    if (!string.IsNullOrEmpty(rentalOrderLines.rentalContractLineField[line].rentalEndDateField))
                                                line_.PlannedReturnedDate = Convert.ToDateTime(rentalOrderLines.rentalContractLineField[line].rentalEndDateField);
                                    else
                                        line_.PlannedReturnedDate = null;
                                    line_.LineStatus = rentalOrderLines.rentalContractLineField[line].rentalStatusField;
                                    line_.ChargeCode = rentalOrderLines.rentalContractLineField[line].rentalChargeCodeField;
                                    line_.Description = rentalOrderLines.rentalContractLineField[line].rentalChargeDescField;
                                    // The total comes from the response's record count, not from
                                    // the number of lines kept by the filter above.
                                    line_.TotalRecords = Convert.ToDouble(rentalOrderLines.totalRecordsField);
                                    line_.SerialNo = rentalOrderLines.rentalContractLineField[line].rentalSerialNumberField;

                                    line_.ItemType = rentalOrderLines.rentalContractLineField[line].rentalLineTypeField;
                                    line_.PositionNo = rentalOrderLines.rentalContractLineField[line].rentalPositionNumberField;
                                    line_.ActivityInfo = new List<ActivityInfo>();
                                    //add activities
                                    foreach (var activity in activityLineStatusMapping)
                                        if (activity.LineStatus.ToLower().Trim() == line_.LineStatus.ToLower().Trim())
                                            {
                                                // The IDM session is looked up under the key
                                                // "<ActivityNo>_IDM" in the IDM group. For activity
                                                // 4 that is "4_IDM". A missing entry yields an empty
                                                // session name.
                                                var activityTypeIDMConfig = mstAppConfigsIDM.Where(x => x.Key == activity.ActivityNo + "_IDM").FirstOrDefault();
                                                var activityLine_ = new ActivityInfo
                                                {
                                                    ActivityNo = activity.ActivityNo,
                                                    IdmSessionName =
                                                        activityTypeIDMConfig == null
                                                            ? ""
                                                            : activityTypeIDMConfig.Value
                                                };
                                                line_.ActivityInfo.Add(activityLine_);
                                        }



                                    var customerEquip = new List<EquipmentInfo>();

                                    // Each kept line costs an equipment transaction lookup and a
                                    // configuration lookup, because a customer code is passed.
                                    // When several entries match, the last one wins.
                                    customerEquip = GetEquipmentConfiguration(line_.StockNo, company, tenantCode, username, allAppConfigs, allLocalizations, EnableRRAct, DisableRRAct, rentalInfo.CustomerCode);
                                    if (customerEquip != null)
                                        foreach (var custEquip in customerEquip)
                                            if (custEquip.UnitNo.Trim() == line_.StockNo.Trim())
                                            {
                                                line_.BarcodeNo = custEquip.BarcodeNo == null ? "" : custEquip.BarcodeNo;
                                                line_.ProductCategory = custEquip.ProductCategory == null ? "" : custEquip.ProductCategory;
                                                line_.ProductCategoryDesc = custEquip.ProductCategoryDesc == null ? "" : custEquip.ProductCategoryDesc;
                                                line_.ManufacturerDesc = custEquip.ManufacturerDesc == null ? "" : custEquip.ManufacturerDesc;
                                                line_.Manufacturer = custEquip.Manufacturer == null ? "" : custEquip.Manufacturer;
                                                // Only the first character is uppercased and the
                                                // rest is kept. For example " available " becomes
                                                // "Available".
                                                line_.PhysicalStatus = custEquip.PhysicalStatus == null ? "" : (char.ToUpper(custEquip.PhysicalStatus.Trim()[0]) + custEquip.PhysicalStatus.Trim().Substring(1));
                                                line_.ConfigurationCode = custEquip.ConfigurationCode == null ? "" : custEquip.ConfigurationCode;
                                                line_.EquipmentDesc = custEquip.EquipmentDesc == null ? "" : custEquip.EquipmentDesc;
                                                line_.RentReady = custEquip.RentReady == null ? "" : custEquip.RentReady;
                                                line_.RFIDTagNumber = custEquip.RFIDTagNumber == null ? "" : custEquip.RFIDTagNumber;
                                                line_.MeterReading = custEquip.MeterReading == null ? "" : custEquip.MeterReading;
                                                line_.Company = custEquip.Company == null ? "" : custEquip.Company;
                                                line_.ParentUnit = custEquip.ParentUnit == null ? "" : custEquip.ParentUnit;
                                                line_.CustomerAddress = custEquip.CustomerAddress == null ? "" : custEquip.CustomerAddress;
                                                line_.CustomerPhone = custEquip.CustomerPhone == null ? "" : custEquip.CustomerPhone;
                                                // A missing trade-in flag defaults to "2". The old
                                                // unit number is carried only when the flag is "1".
                                                line_.IsTradeInUnit = custEquip.IsTradeInUnit == null ? "2" : custEquip.IsTradeInUnit;
                                                if(line_.IsTradeInUnit.ToLower() == "1")
                                                    line_.OldUnitNo = custEquip.OldUnitNo == null ? "" : custEquip.OldUnitNo;
                                                else
                                                    line_.OldUnitNo = "";
                                                line_.ProductLine = custEquip.ProductLine;
                                                line_.ProductLineDesc = custEquip.ProductLineDesc;
                                                line_.LOBCODE = custEquip.LOBCODE;
                                                line_.LOBDESC = custEquip.LOBDESC;

                                            }
                                    rentalLinesList.Add(line_);

                                    if (lineStatus == "returned")
                                        returnedUnits++;
                                }
                        }

                        // Lines are published only when the requested unit itself is among the
                        // kept lines. Otherwise RentalOrderLines stays unset even though other
                        // lines were built.
                        if (isTheUnitInContract)
                        {
                            if (rentalLinesList != null && returnedUnits == rentalLinesList.Count)
                                retalInfoLists.RentalOrderLines = null;
                            else
                                retalInfoLists.RentalOrderLines = rentalLinesList;
                        }
                    }
                    else
                    {
                        retalInfoLists.integratorError = rentalOrderLines.ErrorMessage.Trim().ToLower().Contains("internal server error")
                             ? "GenericBDEerror"
                             : rentalOrderLines.ErrorMessage.Trim();

                        // Either call's error flag marks the result as an integrator error.
                        retalInfoLists.isIntegratorError = rentalOrderHistory.isError || rentalOrderLines.isError;
                    }
                }

                return retalInfoLists;
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw;" keeps the original stack trace.
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Returns null when no configuration remains after the expired filter. Returns an empty
        /// list when the fallback unit match finds nothing.
        /// </summary>
        public List<EquipmentInfo> GetEquipmentConfiguration(string unitNo, string company, string tenantCode, string userName, List<MstApplicationConfiguration> allAppConfigs, List<eInspectionPlus.Model.Common.Localization> allLocalizations, int EnableRRAct, int DisableRRAct, string customerCode = "")
        {
            try
            {
                var localRepository = new LocalRepository(cs.SetContext(tenantCode));

                // With a customer code given, it is replaced by the customer on the unit's first
                // equipment transaction. If there are no transactions, the caller's code is kept.
                // With an empty code no transaction lookup is made.
                if (!string.IsNullOrEmpty(customerCode))
                {
                    
                    var url_Trans = localRepository.getBDEUrl(company, "EquipmentTransaction", tenantCode).URL;
                    var bdeManager = new BDEManager();
                    getEquipmentTransactionDetailsResponse unitInfo = bdeManager.GetEquipmentTransactionDetails(company, url_Trans, unitNo);
                    if (unitInfo != null && unitInfo.INSPEquipmentTransaction != null &&
                        unitInfo.INSPEquipmentTransaction.Count > 0)
                        customerCode = unitInfo.INSPEquipmentTransaction[0].Customer;

                }
                string parentunit = string.Empty;
                string rentReady = string.Empty;

                EquipmentConfigurationList equipmentConfigurationList =
                    new EquipManager().getEquipmentConfiguration(unitNo, company, customerCode, tenantCode, allAppConfigs, allLocalizations, EnableRRAct, DisableRRAct);

                var isTradeInUnit = "";
                var oldUnitNo = "1";

                // getting the parent unit and configuration code unit
                foreach (var equipConf in equipmentConfigurationList.EquipmentConfList)
                    if (!string.IsNullOrEmpty(equipConf.ParentUnit))
                    {
                        parentunit = equipConf.ParentUnit;
                        rentReady = equipConf.RentReady;
                        isTradeInUnit = equipConf.IsTradeUnit.ToString();
                        if (isTradeInUnit == "1")
                            oldUnitNo = equipConf.OldUnitNo.ToString();
                        break;

                    }

                // No parent unit found, setting unitNo as parentUnit
                if (string.IsNullOrEmpty(parentunit))
                {
                    parentunit = unitNo;
                    rentReady = equipmentConfigurationList.EquipmentConfList
                                .Where(x => x.UnitNo == parentunit)
                                .Select(x => x.RentReady)
                                .FirstOrDefault();
                }

                // Worked mapping of the rent-ready code: "0" gives "", "3" gives "NA", "4" gives
                // "old_true", "5" gives "old_false" and "1" gives "true". Any other value,
                // including "2" and null, gives "false".
                rentReady = rentReady == "0" ? "" : rentReady == "3" ? "NA" : rentReady == "4" ? "old_true" : rentReady == "5" ? "old_false" : rentReady == "1" ? "true" : "false";

                List<EquipmentInfo> equipList = null;
                if (equipmentConfigurationList != null  && equipmentConfigurationList.EquipmentConfList.Count > 0)
                {
                    // allAppConfigs must hold ShowExpiredUnit and ShowConfigurationLookup entries,
                    // because their values are read directly. Expired entries are matched
                    // case-insensitively. If filtering removes every entry, the method returns
                    // null.
                    var configFilterShowUnitInSearch = allAppConfigs.Where(x => x.Key == "ShowExpiredUnit").FirstOrDefault();

                    if (configFilterShowUnitInSearch.Value.Trim().ToLower() == "false")
                    {
                        equipmentConfigurationList.EquipmentConfList = equipmentConfigurationList.EquipmentConfList.Where(x => x.PhysicalStatus.ToLower() != "expired").ToList();
                        if (equipmentConfigurationList.EquipmentConfList.Count < 1)
                            equipmentConfigurationList = null;
                    }

                    if (equipmentConfigurationList != null)
                    {

                        equipList = new List<EquipmentInfo>();
                        var configFilteringAttributes = allAppConfigs.Where(x => x.Key == "ShowConfigurationLookup").FirstOrDefault();
                        if (configFilteringAttributes.Value.Trim().ToLower() == "true")
                        {
                            equipList = SetEquipmentInOrder(equipmentConfigurationList.EquipmentConfList, rentReady);
                        }
                        else
                        {
                            // Substring match, so unit "12" also matches "A120". Only the first
                            // match decides the branch. With no match the result is an empty list,
                            // not null.
                            var equipment = equipmentConfigurationList.EquipmentConfList.Where(x => x.UnitNo.Contains(unitNo)).ToList();
                            if (equipment != null && equipment.Count > 0)
                            {
                                // A single attachment or component yields just that entry. A model
                                // yields the whole configuration in order.
                                if (equipment[0].EquipmentType.ToString() == "Attachment" || equipment[0].EquipmentType.ToString() == "Component")
                                {
                                    var equipInfo = setData(equipment[0], rentReady);
                                    if (!equipList.Contains(equipInfo))
                                        equipList.Add(equipInfo);
                                }
                                else
                                {
                                    equipList = SetEquipmentInOrder(equipmentConfigurationList.EquipmentConfList, rentReady);
                                }
                            }
                        }
                    }
                }
                return equipList;
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Runs of commas are collapsed by repeated passes, then the edge commas are trimmed. For
        /// example ",,A,,,B," becomes ",A,,B,", then ",A,B,", then "A,B".
        /// </summary>
        private string SetAddress(string address)
        {
            try
            {
                var result = "";
                if (address.Contains(",,"))
                {
                    result = address.Replace(",,", ",");
                    result = SetAddress(result);
                }
                else
                {
                    address = address.TrimStart(',');
                    address = address.TrimEnd(',');
                    result = address;
                }

                return result;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Maps one configuration entry to an EquipmentInfo. RentalContractNo is always empty here.
        /// rentReady is the value derived for the parent or unit, so every entry of a configuration
        /// gets the same value.
        /// </summary>
        private EquipmentInfo setData(EquipmentConfiguration equipConf, string rentReady)
        {
            try
            {
                var equipInfo = new EquipmentInfo();
                equipInfo.UnitNo = equipConf.UnitNo.ToString();
                equipInfo.SerialNo = equipConf.SerialNo.ToString();
                equipInfo.BarcodeNo = equipConf.BarcodeNo;
                equipInfo.Manufacturer = equipConf.Manufacturer.ToString();
                equipInfo.ManufacturerDesc = equipConf.ManufacturerDesc.ToString();
                equipInfo.Model = equipConf.ModelCode.ToString();
                equipInfo.ModelDesc = equipConf.ModelDesc.ToString();
                equipInfo.ProductCategory = equipConf.ProductCategory.ToString();
                equipInfo.ProductCategoryDesc = equipConf.ProductCategoryDesc.ToString();
                equipInfo.EquipmentType = equipConf.EquipmentType.ToString();
                equipInfo.ParentUnit = equipConf.ParentUnit.ToString();
                equipInfo.ConfigurationCode = equipConf.ConfigurationCode.ToString();
                equipInfo.EquipmentDesc = equipConf.Description.ToString();
                equipInfo.PhysicalStatus = equipConf.PhysicalStatus.ToString();
                equipInfo.Status = equipConf.Status.ToString();
                equipInfo.Company = equipConf.Company.ToString();
                equipInfo.FleetStatus = equipConf.FleetStatus.ToString();
                equipInfo.CustomerCode = equipConf.CustomerCode.ToString();
                equipInfo.CustomerName = equipConf.CustomerName.ToString();
                equipInfo.IsTradeInUnit = equipConf.IsTradeUnit.ToString();
                if (equipInfo.IsTradeInUnit.ToLower() == "1")
                    equipInfo.OldUnitNo = equipConf.OldUnitNo.ToString();
                else
                    equipInfo.OldUnitNo = "";
                equipInfo.RentalContractNo = "";
                equipInfo.CustomerAddress = SetAddress(equipConf.CustomerAddress);

                equipInfo.CustomerPhone = equipConf.CustomerPhone.ToString();
                equipInfo.RentReady = rentReady;
                equipInfo.ProductLine = equipConf.ProductLine;
                equipInfo.ProductLineDesc = equipConf.ProductLineDesc;
                equipInfo.LOBCODE = equipConf.LOBCODE;
                equipInfo.LOBDESC = equipConf.LOBDESC;
                return equipInfo;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Output order is models, then attachments, then components. The type match is exact and
        /// case-sensitive, and entries of any other type are dropped.
        /// </summary>
        private List<EquipmentInfo> SetEquipmentInOrder(List<EquipmentConfiguration> configurations, string RentReady)
        {
            try
            {
                var equipList = new List<EquipmentInfo>();
                foreach (var equip in configurations.Where(x => x.EquipmentType == "Model"))
                    equipList.Add(setData(equip, RentReady));

                foreach (var equip in configurations.Where(x => x.EquipmentType == "Attachment"))
                    equipList.Add(setData(equip, RentReady));

                foreach (var equip in configurations.Where(x => x.EquipmentType == "Component"))
                    equipList.Add(setData(equip, RentReady));

                return equipList;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Does anything only when a previous office is given and the RentalContractUpdate setting
        /// is true; otherwise it returns false. It returns true when BDE confirms the update or the
        /// office already matches. Any failure sends an error notification and is rethrown.
        /// </summary>
        public bool UpdateRentalContractOffice(string empCode, string unitNo, int transactionId, string culture, string timeZone, string email, string prevRentalOffice, string company, string activityType, string rentalContractNo, string rentalPositionNo, string tenantCode)

        {
            var currentRentalOffice = string.Empty;
            var setNo = string.Empty;
            var error = string.Empty;
            var resultStatus = false;

            try
            {
                var localRepository = new LocalRepository(cs.SetContext(tenantCode));

                var rentalContractUpdateConfig = localRepository.GetAppConfigDetails("RentalContractUpdate", tenantCode, empCode);
                
                if (!string.IsNullOrEmpty(prevRentalOffice) && Convert.ToBoolean(rentalContractUpdateConfig.Value))
                {
                    //Get tenant DB connection string
                    tenantHelper = new TenantHelper();
                    var SQLDbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Master);
                    var parametersList = new List<DbParameter>
                    {
                        SQLDbHelper.GetParameter(DBParameter.UnitNo, unitNo),
                        SQLDbHelper.GetParameter(DBParameter.RentalContractNo, rentalContractNo),
                        SQLDbHelper.GetParameter(DBParameter.RentalPositionNo, rentalPositionNo),
                        SQLDbHelper.GetParameter(DBParameter.ActivityMasterID, activityType),
                        SQLDbHelper.GetParameter(DBParameter.CompanyName, company)
                    };
                    using (var dataReader =
                        SQLDbHelper.GetDataReader(DBProperty.GetRentalLineInfo, parametersList, System.Data.CommandType.StoredProcedure))
                    {
                        if (dataReader != null && dataReader.HasRows)
                        {
                            dataReader.Read();

                            // A DBNull column is not null here, so it yields an empty string. With
                            // no row at all, the current office stays empty and differs from any
                            // non-empty previous office, so an update is sent with an empty set
                            // number.
                            if (dataReader["RentalOfficeCode"] != null)
                            {
                                currentRentalOffice = dataReader["RentalOfficeCode"].ToString();
                                setNo = dataReader["SetNo"].ToString();
                            }

                        }
                    }

                    if (prevRentalOffice != currentRentalOffice)
                    {

                        var coReq = new ReturnOfficeUpdateRequest();
                        coReq.CompanyNo = company;
                        var rentalRequest = new RentalContractDetail();
                        rentalRequest.Position = rentalPositionNo;
                        rentalRequest.RentalContract = rentalContractNo;
                        // The office sent as the return office is the caller's previous office,
                        // not the one read from the database.
                        rentalRequest.ReturnOffice = prevRentalOffice;
                        rentalRequest.Set = setNo;
                        rentalRequest.UnitNo = unitNo;
                        coReq.RentalContractDetails = rentalRequest;

                        var request = ToXML(coReq);
                        var url = localRepository.getBDEUrl(company, "RentalOfficeUpdation", tenantCode).URL;
                        var response = RestClientAPI.MakeRequest(request, url, "", false);

                        // An empty response returns false without raising or notifying.
                        if (response != "")
                        {
                            var coResp =
                                (ReturnOfficeUpdateResponse) XMLToObject(response, new ReturnOfficeUpdateResponse());
                            if (coResp != null && coResp.RentalContractDetails != null &&
                                coResp.RentalContractDetails.Status == "Success")
                            {
                                resultStatus = true;
                            }
                            else
                            {
                                if (coResp == null || coResp.RentalContractDetails == null)

                                {
                                    error = localizationManager.GetLocalizationForKey("lbl_BDE_response_is_null", culture, tenantCode); // BDE response is null
                                }
                                else if (coResp.RentalContractDetails.ErrorMessage != "")
                                {
                                    error = coResp.RentalContractDetails.ErrorMessage.Replace("<br/>", " \n ");
                                }

                                // Raising here lets the catch below send the notification with
                                // this error before rethrowing.
                                throw new Exception(error);
                            }
                        }
                        else
                        {
                            resultStatus = false;
                        }
                    }
                    else
                    {
                        // The office already matches, so no BDE call is made.
                        resultStatus = true;
                    }
                }
                else
                {
                    resultStatus = false;
                }

            }

            catch (Exception ex)
            {

                // An error set before the throw is kept, so BDE's message wins over the exception
                // text.
                if (string.IsNullOrEmpty(error)) error = ex.Message;

                // activityType must parse as an int. The function name comes from the feature
                // keyed "branchrestriction".
                var function = new LocalRepository(cs.SetContext(tenantCode)).getFunctionsByActivity(Convert.ToInt32(activityType), tenantCode);
                var functionName = "";
                if (function.Count > 0)
                {
                    functionName = function
                        .SingleOrDefault(x => x.FeatureKey.Trim().ToLower() == "branchrestriction")
                        .FunctionName;
                }

                notificationManager.SendErrorNotification(empCode, transactionId, unitNo, company, prevRentalOffice, error, culture,
                    functionName, Convert.ToInt32(activityType), tenantCode, email, timeZone);

                throw;
            }

            return resultStatus;
        }


        /// <summary>
        /// Serializes with default XmlSerializer settings, then loads the result into an
        /// XmlDocument. Whitespace-only indentation is dropped on load, so the returned markup is
        /// unindented.
        /// </summary>
        public string ToXML(object oObject)
        {
            try
            {
                var xmlDoc = new XmlDocument();
                var xmlSerializer = new XmlSerializer(oObject.GetType());
                using (var xmlStream = new MemoryStream())
                {
                    xmlSerializer.Serialize(xmlStream, oObject);
                    xmlStream.Position = 0;
                    xmlDoc.Load(xmlStream);
                    return xmlDoc.InnerXml;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// oObject is used only for its runtime type, and the caller casts the result.
        /// </summary>
        public object XMLToObject(string XMLString, object oObject)
        {
            try
            {
                var xmlSerializer = new XmlSerializer(oObject.GetType());
                return xmlSerializer.Deserialize(new StringReader(XMLString));
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Drives the status update question loop. The first round, with no answer, reads the
        /// contract line to derive status: "4" for delivered, "1" for returned. Later rounds append
        /// answers. The BDE update runs only when none of the skip conditions below apply.
        /// </summary>
        public RentalInfo UpdateContractStatusInExtend(string culture, string email, string timeZone, string company,
            string serviceCenter, string customerCode, string questionCode, string question, string unitNo,
            string answer, string transactionId, string rentalContractNo, string rentalPositionNo, string employeeCode, string tenantCode,
            string rentalReturnDate)

        {
            try
            {
                var localRepository = new LocalRepository(cs.SetContext(tenantCode));

                var rentalQuestionAnswer = new RentalQuestionAnswer();
                var bdeManager = new BDEManager();

                // With no stored record, a fresh one carrying only the unit number is used, so the
                // checks below see its default flags.
                rentalQuestionAnswer =
                    localRepository.GetQuesAns(transactionId, rentalContractNo, rentalPositionNo, tenantCode) ?? new RentalQuestionAnswer { UnitNo = unitNo };

                var rentalInfo = new RentalInfo();
                var rentQues = new RentalQuestionInfo();
                rentQues.Question = question;
                rentQues.Answer = answer;
                rentQues.QuestionCode = questionCode;
                rentalInfo.RentalContractNo = rentalContractNo;
                rentalInfo.RentalPositionNo = rentalPositionNo;
                rentalInfo.UnitNumber = unitNo;
                rentalInfo.CustomerCode = customerCode;
                rentalInfo.QuestionAnswerStack = string.Empty;
                rentalInfo.Message = string.Empty;
                rentalInfo.QuestionInfo = rentQues;
                rentalInfo.RentalReturnDate = rentalReturnDate;

                var errorMsgForNotification = "";
                var rentalStatus = "";
                var status = "";
                var endsWithNoRentalStatus = true;
                UpdateRentalStatus updateRentalContract = null;

                var rentalQues = new RentalQuestionInfo();
                var localization = new LocalizationManager().GetLocalization(culture, tenantCode);

                if (rentalQuestionAnswer != null)
                    if (rentalQuestionAnswer.QuestionAnswerData != null)
                        rentalInfo.QuestionAnswerStack = rentalQuestionAnswer.QuestionAnswerData;

                // On an answer round the contract lines are not read, so status stays "" and
                // endsWithNoRentalStatus stays true. The answer is appended as "code-answer" with
                // "|" between entries. For example "Q1-Y" plus Q2 answered N gives "Q1-Y|Q2-N".
                if (!string.IsNullOrEmpty(answer))
                {
                    if (!string.IsNullOrEmpty(rentalInfo.QuestionAnswerStack))
                        rentalInfo.QuestionAnswerStack = rentalInfo.QuestionAnswerStack + "|" +
                                                         questionCode + "-" + answer;
                    else
                        rentalInfo.QuestionAnswerStack = questionCode + "-" + answer;
                }
                else
                {
                    var url = localRepository.getBDEUrl(company, "RentalContractLines", tenantCode).URL;

                    //since this will be called from 2 places, cant pass SetNo here. forcefully put it as 0
                    RentalOrderLines rentalLinesResult =
                        bdeManager.GetRentalContractLines(company, url, rentalInfo.RentalContractNo, 0);

                    if (rentalLinesResult != null && rentalLinesResult.rentalContractLineField.Count > 0)
                    {
                        var totalRecord = rentalLinesResult.rentalContractLineField.Count;
                        var IsTheUnitInContract = false;
                        // Only the line matching both unit and position decides the status, and
                        // the first match ends the loop. An empty status breaks out with status ""
                        // and endsWithNoRentalStatus still true.
                        for (var line = 0; line < totalRecord; line++)
                            if (rentalInfo.UnitNumber == rentalLinesResult.rentalContractLineField[line].rentalUnitNumberField && rentalPositionNo == rentalLinesResult.rentalContractLineField[line].rentalPositionNumberField)
                            {
                                IsTheUnitInContract = true;
                                rentalStatus = rentalLinesResult.rentalContractLineField[line].rentalStatusField.Trim();
                                if (string.IsNullOrEmpty(rentalStatus))
                                    break;
                                if (rentalStatus.ToLower() == "delivered")
                                {
                                    status = "4"; //check out
                                    break;
                                }

                                if (rentalStatus.ToLower() == "returned")
                                {
                                    status = "1"; //check in
                                    break;
                                }

                                if (rentalStatus.ToLower() == "linked to delivery")
                                {
                                    status = ""; 
                                    break;
                                }

                                endsWithNoRentalStatus = false; //no status update requested
                                break;
                            }

                        if (!IsTheUnitInContract) endsWithNoRentalStatus = false; // 'the unit is not in contract';
                    }
                }

                // A stored record that already updated the status short-circuits everything. Its
                // saved error message is returned and no BDE call is made.
                if (rentalQuestionAnswer.IsStatusUpdated)
                {
                    rentalInfo.Message = rentalQuestionAnswer.ErrorMessage;
                    rentalInfo.IsStatusUpdated = true;
                }

                else
                {
                    var message = "";
                    //  the same activity has already updated the rental status of this unit
                    if ((rentalQuestionAnswer.PrevActivity).ToString() == rentalQuestionAnswer.Activity && rentalQuestionAnswer.PrevActivityStatus)
                    {
                        if (rentalQuestionAnswer.Activity == "1")
                            rentalQuestionAnswer.Activity = localization
                                .Where(x => x.ResourceKey == "CheckIn")
                                .Select(x => x.ResourceValue)
                                .FirstOrDefault();

                        else if (rentalQuestionAnswer.Activity == "4")
                            rentalQuestionAnswer.Activity = localization
                                .Where(x => x.ResourceKey == "CheckOut")
                                .Select(x => x.ResourceValue)
                                .FirstOrDefault();

                        rentalInfo.IsStatusUpdated = true;

                        message = localization
                            .Where(x => x.ResourceKey == "lbl_Rental_Status_is_updated_in_previous")
                            .Select(x => x.ResourceValue)
                            .FirstOrDefault();

                        rentalInfo.Message = message.Replace("<%ActivityName%>", rentalQuestionAnswer.Activity)
                            .Replace("<%UnitNo%>", rentalQuestionAnswer.UnitNo);
                    }
                    //  if unit is not in the rental contract
                    else if (!endsWithNoRentalStatus)
                    {
                        message = localization
                            .Where(x => x.ResourceKey == "lbl_Unit_not_in_Rental_Contract")
                            .Select(x => x.ResourceValue)
                            .FirstOrDefault();
                        rentalInfo.Message = message.Replace("<%UnitNo%>", rentalQuestionAnswer.UnitNo);
                    }
                    //  if current Unit Status is "Returned", skip the FSR call
                    else if (status == "1")
                    {
                        rentalInfo.IsStatusUpdated = true;
                        rentalInfo.RentalStatus = rentalStatus;

                        message = localization
                            .Where(x => x.ResourceKey == "lbl_Rental_line_status_has_not_been_changed_already_return")
                            .Select(x => x.ResourceValue).FirstOrDefault();

                        rentalInfo.Message = message.Replace("<%UnitStatus%>", rentalStatus)
                            .Replace("<%UnitNo%>", rentalQuestionAnswer.UnitNo);
                    }
                    //  if units rental status is same as activity, skip the FSR call
                    else if (rentalQuestionAnswer.Activity != null && (status == rentalQuestionAnswer.Activity))
                    {
                        rentalInfo.IsStatusUpdated = true;
                        rentalInfo.RentalStatus = rentalStatus;

                        message = localization
                            .Where(x => x.ResourceKey == "lbl_Rental_line_status_has_not_been_changed_already_state")
                            .Select(x => x.ResourceValue).FirstOrDefault();

                        rentalInfo.Message = message.Replace("<%UnitStatus%>", rentalStatus)
                            .Replace("<%UnitNo%>", rentalQuestionAnswer.UnitNo);
                    }
                    //FSR call
                    else
                    {
                        // A failing update call does not propagate. Its message becomes the user
                        // message and the notification text, and the pending question is cleared.
                        try
                        {
                            var url = localRepository.getBDEUrl(company, "UpdateRCStatus", tenantCode).URL;
                            updateRentalContract = bdeManager.UpdateContractStatusInExtend(company, url, rentalInfo, employeeCode);
                        }
                        catch (Exception ex)
                        {
                            rentalQues.QuestionCode = "";
                            rentalQues.Question = "";
                            rentalQues.Answer = "";
                            rentalInfo.Message = ex.Message;
                            errorMsgForNotification = ex.Message;
                        }

                        if (updateRentalContract != null)
                        {
                            rentalQues.QuestionCode = updateRentalContract.QuestionCode;
                            rentalQues.Question = updateRentalContract.Question;
                            rentalQues.Answer = updateRentalContract.Answer;


                            // This question code is treated as a failure, not a prompt. Its text
                            // is shown after the localized reason and the question is cleared, so
                            // the user is not asked to answer it.
                            if (rentalQues.QuestionCode == "tdext0037")
                            {
                                message = localization
                                    .Where(x => x.ResourceKey ==
                                                "lbl_System_was_unable_to_update_Rental_Contract_status_due_to_reasons")
                                    .Select(x => x.ResourceValue).FirstOrDefault();
                                rentalInfo.Message = message + ": <br>" + updateRentalContract.Question;
                                errorMsgForNotification = updateRentalContract.Question;

                                rentalQues.QuestionCode = "";
                                rentalQues.Question = "";
                                rentalQues.Answer = "";
                            }

                            if (!string.IsNullOrEmpty(updateRentalContract.Mesg))
                            {
                                // Exact match on the BDE message text, replaced by the localized
                                // "not at delivery office" text. Any other message is passed
                                // through as-is.
                                if (updateRentalContract.Mesg == "Units are not located at the Delivery Office.Continue?=No")
                                {
                                    message = localization
                                        .Where(x => x.ResourceKey ==
                                                    "lbl_System_was_unable_to_update_Rental_Contract_status_due_to_reasons")
                                        .Select(x => x.ResourceValue).FirstOrDefault();
                                    var notAtDeliveryOfficeMessage = localization
                                        .Where(x => x.ResourceKey == "lbl_Units_are_not_located_at_the_Delivery_Office")
                                        .Select(x => x.ResourceValue).FirstOrDefault();
                                    rentalInfo.Message = message + ": \n " + notAtDeliveryOfficeMessage;
                                    errorMsgForNotification = notAtDeliveryOfficeMessage;
                                }
                                else
                                {
                                    rentalInfo.Message = updateRentalContract.Mesg;
                                    errorMsgForNotification = updateRentalContract.Mesg;
                                }
                            }

                            // The update counts only when BDE reports a different old and new
                            // status. On success errorMsgForNotification is cleared, so no
                            // notification goes out even when Mesg or the tdext0037 branch set
                            // one. This block has to stay after those branches for that override
                            // to hold.
                            if (updateRentalContract.OldStatus == updateRentalContract.NewStatus)
                                rentalInfo.IsStatusUpdated = false;
                            else
                            {
                                rentalInfo.IsStatusUpdated = true;
                                errorMsgForNotification = "";
                            }

                            if (updateRentalContract.InspectionDetails != null &&
                                updateRentalContract.InspectionDetails.Length != 0)
                                rentalQues.InspectionNo = updateRentalContract.InspectionDetails[0].InspectionNo;
                        }
                        else if (updateRentalContract == null && rentalInfo.Message == "")
                        {
                            rentalQues.QuestionCode = "";
                            rentalQues.Question = "";
                            rentalQues.Answer = "";

                            message = localization
                                .Where(x => x.ResourceKey == "lbl_BDE_response_is_null")
                                .Select(x => x.ResourceValue).FirstOrDefault(); // BDE response is null

                            rentalInfo.Message = message;
                            errorMsgForNotification = message;
                        }

                        rentalInfo.QuestionInfo = rentalQues;
                        
                        // Commas become ". \n ", pipes and literal backslash-n sequences become "
                        // \n ". For example "A,B|C" turns into "A. \n B \n C". This runs before
                        // SaveQuestionAnswerData, so the stored message is the reformatted one.
                        if (rentalInfo != null && rentalInfo.Message != "")
                        {
                            rentalInfo.Message = rentalInfo.Message.Replace(",", ". \n ").Replace("|", " \n ").Replace("\\n", " \n ");
                        }

                        // transactionId must parse as an int here and in the notification call
                        // below.
                        localRepository.SaveQuestionAnswerData(Convert.ToInt32(transactionId), rentalQues.InspectionNo,
                            rentalInfo.Message, rentalInfo.QuestionAnswerStack, rentalInfo.IsStatusUpdated, tenantCode);


                        if (errorMsgForNotification != null && errorMsgForNotification != "")
                        {
                            // Activity must parse as an int. The function name comes from the
                            // feature keyed "rentalcontractupdate".
                            var function =
                                localRepository.getFunctionsByActivity(Convert.ToInt32(rentalQuestionAnswer.Activity), tenantCode);
                            var functionName = "";
                            if (function.Count > 0)
                            {
                                functionName = function
                                    .SingleOrDefault(x => x.FeatureKey.Trim().ToLower() == "rentalcontractupdate")
                                    .FunctionName;
                            }

                            notificationManager.SendErrorNotification(employeeCode, Convert.ToInt32(transactionId),
                                unitNo, company, serviceCenter, errorMsgForNotification, culture, functionName,
                                Convert.ToInt32(rentalQuestionAnswer.Activity), tenantCode, email, timeZone);
                        }
                    }
                }

                return rentalInfo;
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns null when the procedure yields no rows. A row with return status "70" is taken
        /// and stops the scan. Otherwise the first row is kept. A later "70" row overwrites an
        /// earlier first row.
        /// </summary>
        public RentalInfo GetRentalDetails(string unitNo, string company, string tenantCode)
        {
            RentalInfo rentalInfo = null;
            var rowCount = 0;
            try
            {
                //Get tenant DB connection string
                tenantHelper = new TenantHelper();
                var SQLDbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Master);
                var parametersList = new List<DbParameter>
                    {
                        SQLDbHelper.GetParameter(DBParameter.UnitNo, unitNo),
                        SQLDbHelper.GetParameter(DBParameter.CompanyName, company)
                    };
                using (var dataReader =
                    SQLDbHelper.GetDataReader(DBProperty.RentalAvailabilityByUnit, parametersList, System.Data.CommandType.StoredProcedure))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {
                        rentalInfo = new RentalInfo();

                        while (dataReader.Read())
                        {
                            if (dataReader["RentalContractLineReturnStatus"] != null &&
                                dataReader["RentalContractLineReturnStatus"].ToString().Trim() == "70")
                            {
                                rentalInfo.CustomerCode = dataReader["CustomerCode"].ToString().Trim();
                                rentalInfo.Customer = dataReader["Customer"].ToString().Trim();
                                rentalInfo.RentalContractNo = dataReader["ContractNo"].ToString().Trim();
                                // A null or empty set number becomes 0.
                                rentalInfo.SetNo = dataReader["SetNo"] != DBNull.Value && dataReader["SetNo"].ToString() != "" 
                                                    ? Convert.ToInt32(dataReader["SetNo"]) : 0  ;
                                break;
                            }

                            else
                            {
                                if (rowCount == 0)
                                {
                                    rowCount++;
                                    rentalInfo.CustomerCode = dataReader["CustomerCode"].ToString().Trim();
                                    rentalInfo.Customer = dataReader["Customer"].ToString().Trim();
                                    rentalInfo.RentalContractNo = dataReader["ContractNo"].ToString().Trim();
                                    rentalInfo.SetNo = dataReader["SetNo"] != DBNull.Value && dataReader["SetNo"].ToString() != ""
                                                        ? Convert.ToInt32(dataReader["SetNo"]) : 0;
                                }
                            }
                        }
                    }
                }

                return rentalInfo;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
