/*
 * Backs the customer and serial-number searches by running tenant-specific stored procedures and
 * turning each returned row into a Customer or Equipment model with a thumbnail link. Both
 * searches load the tenant's application configuration first, which supplies the thumbnail folder,
 * the Web API base, the thumbnail source and the page size. The customer search resolves
 * thumbnails row by row from files in a local folder. The serial search can also collect unit
 * numbers during reading and resolve their thumbnails in one batch afterwards, either through
 * document management (IDM) or through a BHL share. Exceptions are rethrown unchanged to the
 * caller.
 */
#region ThirdParty Namespaces
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.DocumentManagement;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.IDM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Web;

#endregion

namespace eInspectionPlus.Master
{
    public partial class EquipmentManager
    {
        /// <summary>
        /// Expects valuePairs to hold TenantCode, EmployeeCode, CustomerNo and Company, since the
        /// indexer throws KeyNotFoundException on a missing key. Returns one page of matches; the
        /// page size comes from the FetchRecordsCount configuration entry.
        /// </summary>
        public CustomerListForSearch findCustomerNumbers(Dictionary<string, string> valuePairs)
        {
            try
            {
                // The repository is bound to the tenant's context, so the configuration read next
                // is the tenant's and employee's own set.
                LocalRepository _localRepository = new LocalRepository(cs.SetContext(valuePairs["TenantCode"].ToString()));
                List<MstApplicationConfiguration> lstConfigs = _localRepository.GetAllAppConfigDetails(valuePairs["TenantCode"].ToString(), valuePairs["EmployeeCode"].ToString());

                // SingleOrDefault throws if the key appears more than once, and reading Value
                // throws if it is missing, so ThumbLocalUrl, WebAPIBase, ThumbSource and
                // FetchRecordsCount must each exist exactly once.
                string thumbPath = lstConfigs.SingleOrDefault(x => x.Key.Trim() == "ThumbLocalUrl").Value + "/CustomerImages/Thumbnail/";
                string defaultThumbPath = thumbPath + "default.png";
                // The folder listing runs whatever the thumbnail source is, so the
                // CustomerImages/Thumbnail folder must exist or Directory.GetFiles throws. Names
                // without extensions are kept in a parallel array so a customer id can be matched
                // to its file.
                string[] thumbFileNames = System.IO.Directory.GetFiles(thumbPath);
                string[] thumbNames = thumbFileNames.Select(filename => Path.GetFileNameWithoutExtension(filename)).ToArray();
                string webApiBase = lstConfigs.SingleOrDefault(x => x.Key.Trim() == "WebAPIBase").Value;
                string thumbSource = lstConfigs.SingleOrDefault(x => x.Key.Trim() == "ThumbSource").Value;
				// Any configured value other than "none" becomes "local", so for customers only
				// the local and none branches below can ever be taken.
				thumbSource = thumbSource == "none" ? thumbSource : "local"; 

                tenantHelper = new TenantHelper();
                CustomerListForSearch customerList = new CustomerListForSearch();
                customerList.CustomersList = new List<Customer>();
                // A separate helper is built from the tenant's connection data, so the search runs
                // against that tenant's MSSQL database rather than the local repository's context.
                DBHelper _dbHelper = new DBHelper(tenantHelper.GetTenantData(valuePairs["TenantCode"]), DBHelper.DatabaseType.MSSQL);
                List<DbParameter> parameters = new List<DbParameter>()
                {
                    _dbHelper.GetParameter(DBParameter.CustomerCode, valuePairs["CustomerNo"]),
                    _dbHelper.GetParameter(DBParameter.CompanyName, valuePairs["Company"]),
                    _dbHelper.GetParameter(DBParameter.PageSize, lstConfigs.SingleOrDefault(
                    x => x.Key.Trim() == "FetchRecordsCount").Value)
                };

                using (DbDataReader dataReader = _dbHelper.GetDataReader(DBProperty.FindCustomerNumber, parameters, CommandType.StoredProcedure))
                {
                    // With a null reader or no rows the loop is skipped and an empty list is
                    // returned with TotalCount 0.
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            var customerId = dataReader["CUSTOMERID"].ToString().Trim();

                            Customer Customer = new Customer
                            {
                                CustomerId = customerId,
                                CustomerName = dataReader["CUSTOMERNAME"].ToString().Trim(),
                                AddressCode = dataReader["AddressCode"].ToString().Trim(),
                                Address1 = dataReader["Address1"].ToString().Trim(),
                                City = dataReader["City"].ToString().Trim(),     
                                Zipcode = dataReader["Zipcode"].ToString().Trim(),
                                State = dataReader["State"].ToString().Trim(),
                                Thumbnail = getThumbAPI(thumbNames, thumbFileNames, customerId, webApiBase, thumbSource),
                            };

                            // Because of the earlier normalisation this branch runs for every
                            // value except "none", which overwrites the thumbnail set in the
                            // initializer with an empty string.
                            if (thumbSource.Trim().ToLower() == "local")
                            {
                                Customer.Thumbnail = getThumbAPI(thumbNames, thumbFileNames, customerId, webApiBase, thumbSource);
                            }
                            else if (thumbSource.Trim().ToLower() == "none")
                            {
                                Customer.Thumbnail = "";
                            }

                            customerList.CustomersList.Add(Customer);
                        }
                    }
                }

                // TotalCount is the number of rows on this page, not the total number of matches
                // in the database.
                customerList.TotalCount = customerList.CustomersList.Count;

                return customerList;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Needs TenantCode, EmployeeCode, SerialNo, Company and PageIndex in valuePairs. Unlike
        /// the customer search, ThumbSource is used as configured and selects one of four modes:
        /// local, none, idm or bhl.
        /// </summary>
        public EquipmentListForSearch findSerialNumbersNew(Dictionary<string, string> valuePairs)
        {
            try
            {
                List<string> unitNos = new List<string>();
                LocalizationManager localizationMgr = new LocalizationManager();
                LocalRepository _localRepository = new LocalRepository(cs.SetContext(valuePairs["TenantCode"].ToString()));

                MstUser userPreferences = null;

                List<MstApplicationConfiguration> appConfigs = _localRepository.GetAllAppConfigDetails(valuePairs["TenantCode"].ToString(), valuePairs["EmployeeCode"].ToString());
                string thumbSource = appConfigs.SingleOrDefault(x => x.Key.Trim() == AppConfig.APP_CONFIGURATION.ThumbSource).Value;
                string thumbPath = appConfigs.SingleOrDefault(x => x.Key.Trim() == AppConfig.APP_CONFIGURATION.ThumbLocalUrl).Value + "/EquipmentImages/Thumbnail/";
                string webApiBase = appConfigs.SingleOrDefault(x => x.Key.Trim() == AppConfig.APP_CONFIGURATION.WebAPIBase).Value;
                string defaultThumbPath = thumbPath + "default.png";
                // The file arrays stay null unless the source is local, and they are only read in
                // the local branch of the loop.
                string[] thumbFileNames = null;
                string[] thumbNames = null;
                
                //check for Thumb Source

                if(thumbSource.Trim().ToLower() == "local")
                {
                    thumbFileNames = Directory.GetFiles(thumbPath);
                    thumbNames = thumbFileNames.Select(filename => Path.GetFileNameWithoutExtension(filename)).ToArray();                 
                }

                //get IDM Parameters
                string idmURL = "", idmTokenServiceUrl="";
				bool idmEnabled = false;
                if (thumbSource.Trim().ToLower() == "idm")
                {
                    idmURL = appConfigs.SingleOrDefault(x => x.Key.Trim() == AppConfig.APP_CONFIGURATION.IDM_URL).Value;
					idmTokenServiceUrl = appConfigs.SingleOrDefault(x => x.Key.Trim() == AppConfig.APP_CONFIGURATION.IDM_TOKEN_SERVICE).Value;
					// Convert.ToBoolean accepts "true" or "false" in any case and returns false
					// for null, but other text throws FormatException.
					idmEnabled = Convert.ToBoolean(appConfigs.SingleOrDefault(x => x.Key.Trim() == AppConfig.APP_CONFIGURATION.IDM_ENABLED).Value);
                }

                //get BHL Parameters
                string userName = "", password = "", bhlDomain = "", bhlPath = "";

                if (thumbSource.Trim().ToLower() == "bhl")
                {
                    GeneratePassword generatePassword = new GeneratePassword();
                    userName = appConfigs.SingleOrDefault(x => x.Key.Trim() == AppConfig.APP_CONFIGURATION.BHL_USERNAME).Value;
                    bhlDomain = appConfigs.SingleOrDefault(x => x.Key.Trim() == AppConfig.APP_CONFIGURATION.BHL_DOMAIN_NAME).Value;
                    // The stored BHL password is decrypted before use; it is passed to getBHLShare
                    // together with the user name and domain.
                    password = generatePassword.Decrypt(appConfigs.SingleOrDefault(x => x.Key.Trim() == AppConfig.APP_CONFIGURATION.BHL_PASSWORD).Value);

                    // The path is looked up first under a company-specific kiosk id, e.g.
                    // "eInspectionPlus_Search_" followed by the Company value, for the Serial
                    // module.
                    string kioskId = "eInspectionPlus_Search_" + valuePairs["Company"];                   
                    bhlPath = _localRepository.getBHLPathByComp(valuePairs["Company"],Convert.ToInt16(AppEnums.Module.Serial).ToString(), "0", kioskId);

                    // If no company-specific path exists, the generic kiosk id with company "ALL"
                    // is tried; bhlPath may still be empty after this.
                    if (string.IsNullOrEmpty(bhlPath))
                    {
                        kioskId = "eInspectionPlus_Search";
                        bhlPath = _localRepository.getBHLPathByComp("ALL", Convert.ToInt16(AppEnums.Module.Serial).ToString(), "0", kioskId);
                    }
                }

                tenantHelper = new TenantHelper();
                EquipmentListForSearch equipmentList = new EquipmentListForSearch();
                equipmentList.EquipmentsList = new List<Model.Application.Equipment>();
                DBHelper _dbHelper = new DBHelper(tenantHelper.GetTenantData(valuePairs["TenantCode"]), DBHelper.DatabaseType.MSSQL);
                // Besides the search terms this passes PageIndex from the caller and the page size
                // and ShowExpiredUnits setting from configuration, so paging and expiry filtering
                // happen inside the stored procedure.
                List<DbParameter> parameters = new List<DbParameter>()
                {
                    _dbHelper.GetParameter(DBParameter.SerialNo, valuePairs["SerialNo"]),
                    _dbHelper.GetParameter(DBParameter.CompanyName, valuePairs["Company"]),
                    _dbHelper.GetParameter(DBParameter.PageSize, appConfigs.SingleOrDefault(
                    x => x.Key.Trim() == AppConfig.APP_CONFIGURATION.FetchRecordsCount).Value),
                    _dbHelper.GetParameter(DBParameter.PageIndex, valuePairs["PageIndex"]),
                     _dbHelper.GetParameter(DBParameter.ShowExpired, appConfigs.SingleOrDefault(
                     x => x.Key.Trim() == AppConfig.APP_CONFIGURATION.ShowExpiredUnits).Value),
                };

                using (DbDataReader dataReader = _dbHelper.GetDataReader(DBProperty.FindSerialNumberNew, parameters, CommandType.StoredProcedure))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {
                        // User preferences and localizations are only loaded when there are rows
                        // to translate.
                        userPreferences = _localRepository.GetUserByEmployeeCode(valuePairs["EmployeeCode"], valuePairs["TenantCode"]);
                        //localization
                        List<Localization> _localizations = new List<Localization>();
                        // With no user or no culture the list stays empty, and every status falls
                        // back to its raw value below.
                        if (userPreferences != null && !string.IsNullOrEmpty(userPreferences.Culture))
                        {
                            _localizations = localizationMgr.GetLocalization(userPreferences.Culture, valuePairs["TenantCode"]);
                        }

                        while (dataReader.Read())
                        {
                            var unitNo = dataReader["UNITNO"].ToString().Trim();

                            // PhysicalStatus and Status are translated by matching the trimmed,
                            // lower-cased column value to a resource key; e.g. a STATUS of
                            // "Active" with a resource key "active" shows that key's resource
                            // value, with no match it stays "Active", and a blank column gives "".
                            Model.Application.Equipment equipment = new Model.Application.Equipment
                            {
                                UnitNo = dataReader["UNITNO"].ToString().Trim(),
                                SerialNo = dataReader["SERIALNO"].ToString().Trim(),
                                BarcodeNo = dataReader["BARCODENO"].ToString().Trim(),      
                                PhysicalStatus = !string.IsNullOrEmpty(dataReader["PHYSICALSTATUS"].ToString().Trim()) ?
                                (_localizations.Where(x => x.ResourceKey.Trim().ToLower() == dataReader["PHYSICALSTATUS"].ToString().Trim().ToLower())
                                .Select(x => x.ResourceValue).FirstOrDefault()) ??dataReader["PHYSICALSTATUS"].ToString().Trim() : "",
                                Status = !string.IsNullOrEmpty(dataReader["STATUS"].ToString().Trim()) ?
                                (_localizations.Where(x => x.ResourceKey.Trim().ToLower() == dataReader["STATUS"].ToString().Trim().ToLower())
                                .Select(x => x.ResourceValue).FirstOrDefault()) ??dataReader["STATUS"].ToString().Trim() : "",
                                Manufacturer = dataReader["MANUFACTURER"].ToString().Trim(),
                                ManufacturerDesc = dataReader["MANUFACTURERDESC"].ToString().Trim(),
                                ModelCode = dataReader["MODELCODE"].ToString().Trim(),
                                ModelDesc = dataReader["MODELDESC"].ToString().Trim(),
                            };

                            //for local
                            if (thumbSource.Trim().ToLower() == "local") 
                            {                               
                                equipment.Thumbnail = getThumbAPI(thumbNames, thumbFileNames, unitNo, webApiBase, thumbSource);                                
                            }
                            else if (thumbSource.Trim().ToLower() == "none")
                            {
                                equipment.Thumbnail = "";
                            }
                            else
                            {
                                // For idm, bhl or any other source, each unit number is queued in
                                // read order, so unitNos[i] belongs to EquipmentsList[i]; the
                                // batch loops below rely on that alignment.
                                unitNos.Add(unitNo);
                            }                         
                           
                            equipmentList.EquipmentsList.Add(equipment);
                        }
                    }
                }
               
                // As in the customer search, this is the number of rows on the current page.
                equipmentList.TotalCount = equipmentList.EquipmentsList.Count;

                //for IDM
                if (equipmentList.TotalCount > 0)
                {
                    if (thumbSource.Trim().ToLower() == "idm")
                    {
                        DocumentManager documentManager = new DocumentManager();
                        List<DownloadUrl> getIDMUrls = null;
						// When IDM is disabled no request is made, and every queued unit falls
						// through to the default thumbnail.
						if (idmEnabled)
						{
							getIDMUrls = documentManager.GetThumbUrls(unitNos, idmTokenServiceUrl, idmURL, valuePairs["TenantCode"].ToString(), valuePairs["Company"].ToString());
                        }						
                        if (getIDMUrls != null && getIDMUrls.Count > 0)
                        {
                            for (int i = 0; i < unitNos.Count; i++)
                            {
                                // A unit is matched to a returned link by comparing its unit
                                // number with the link's file name; units with no match get the
                                // default thumbnail served through the Web API.
                                DownloadUrl validFile = getIDMUrls.FirstOrDefault(x => x.filename == unitNos[i]);
                                if (validFile == null)
                                {
                                    equipmentList.EquipmentsList[i].Thumbnail = webApiBase + "api/Equipment/GetThumbnailByLink?filePath=" + defaultThumbPath;
                                }
                                else
                                {
                                    equipmentList.EquipmentsList[i].Thumbnail = validFile.fileurl;
                                }
                            }
                        }
                        else
                        {
                            // If the IDM call returns nothing, every queued unit gets the default
                            // thumbnail link.
                            for (int i = 0; i < unitNos.Count; i++)
                            {
                                equipmentList.EquipmentsList[i].Thumbnail = webApiBase + "api/Equipment/GetThumbnailByLink?filePath=" + defaultThumbPath;
                            }
                        }
                    }

                    //for BHL
                    else if (thumbSource.Trim().ToLower() == "bhl")
                    {
                        // getBHLShare receives the default thumbnail path and Web API base along
                        // with the unit numbers, and its result is read by position, one entry per
                        // unit number.
                        List<String> getBHLUrls = getBHLShare(bhlPath, valuePairs["Company"], unitNos, bhlDomain, userName, password, webApiBase, defaultThumbPath, valuePairs["TenantCode"]);

                        for (int i = 0; i < unitNos.Count; i++)
                        {
                            // The loop indexes getBHLUrls with each unit's position, so the list
                            // must hold at least as many entries as unitNos or an
                            // ArgumentOutOfRangeException is thrown.
                            equipmentList.EquipmentsList[i].Thumbnail = getBHLUrls[i];
                        }
                    }
                }     
               // With any other thumbnail source, the unit numbers are collected but left
               // unresolved, so Thumbnail keeps whatever value the Equipment model starts with.
               return equipmentList;
            }
            catch (Exception)
            {
                throw;
            }
        }       
    }
}
