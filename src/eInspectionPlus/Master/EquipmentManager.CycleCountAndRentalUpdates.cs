/*
 * Backs the cycle-count screens and the rental updates by turning scanned barcodes, codes and
 * search text into equipment, office, line-of-business and model lists, and by passing saves on to
 * other managers. The main lookup reads tenant settings once and runs a barcode search procedure
 * for each scanned code. It localizes status texts to the user's culture and fills thumbnails from
 * the configured "local", "idm", "bhl" or "none" source. The lookup methods follow one pattern:
 * assign the shared tenantHelper field, build a DBHelper for the tenant, run one stored procedure
 * and map reader columns onto model objects. The save and rental methods pass their arguments to
 * EquipManager or RentalContractManager. Every catch block rethrows with the original stack trace.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.DocumentManagement;
using eInspectionPlus.Equipment;
using eInspectionPlus.Model;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.IDM;
using eInspectionPlus.Model.Local;
using eInspectionPlus.Rental;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace eInspectionPlus.Master
{
    public partial class EquipmentManager
    {
        /// <summary>
        /// Gets the multiple details for cycle count.
        /// </summary>
        /// <param name="barcodeList">The barcode list.</param>
        /// <returns></returns>
        public List<EquipmentListCycleCount> getMultipleDetailsForCycleCount(BarcodeList barcodeList)
        {
            // Any failure in the config lookup, folder listing, decryption or database access
            // reaches the caller unchanged, because the catch uses a bare throw.
            try
            {
                LocalizationManager localMgr = new LocalizationManager();
                // The local repository is built from the tenant's context and supplies the config
                // keys, the user record and the share path used below.
                Data.Local.LocalRepository localRepo = new Data.Local.LocalRepository(cs.SetContext(barcodeList.TenantCode.ToString()));
                Data.Local.Models.MstUser currentUser = null;

                // The tenant's config keys are read once here and reused for every barcode in the
                // loop.
                List<eInspectionPlus.Data.Local.Models.MstApplicationConfiguration> configKeysList = localRepo.GetAllAppConfigDetails(barcodeList.TenantCode.ToString(), string.Empty);
                // If a key is missing, SingleOrDefault returns null and reading Value throws
                // NullReferenceException. If two keys match after trimming, SingleOrDefault throws
                // InvalidOperationException. The same holds for every key lookup below.
                string thumbSource = configKeysList.SingleOrDefault(x => x.Key.Trim() == "ThumbSource").Value;
                // The thumbnail folder is the configured base plus a fixed subfolder; for a base
                // "C:/img" it becomes "C:/img/EquipmentImages/Thumbnail/", and defaultThumbnail
                // then ends in "default.png".
                string imgFilePath = configKeysList.SingleOrDefault(x => x.Key.Trim() == "ThumbLocalUrl").Value + "/EquipmentImages/Thumbnail/";
                string webApiBase = configKeysList.SingleOrDefault(x => x.Key.Trim() == "WebAPIBase").Value;
                string defaultThumbnail = imgFilePath + "default.png";
                string[] locFiles = null;
                string[] locFileNames = null;
                // The source is trimmed and lower-cased before each comparison, so " Local " or
                // "LOCAL" also selects the folder listing.
                if (thumbSource.Trim().ToLower() == "local")
                {
                    locFiles = System.IO.Directory.GetFiles(imgFilePath);
                    // Each key is the file name up to its first dot, lower-cased;
                    // "UNIT42.thumb.png" gives "unit42". The two arrays share indexes, so
                    // locFileNames[i] names the file locFiles[i].
                    locFileNames = locFiles.Select(f => System.IO.Path.GetFileName(f).Split('.')[0].ToLower()).ToArray();
                }

                string idmServiceUrl = "";
                string idmTokenServiceUrl = "";
                bool idmEnabled = false;

                // These settings are read only for the "idm" source. Convert.ToBoolean throws
                // FormatException for any text other than "true" or "false", in any casing.
                if (thumbSource.Trim().ToLower() == "idm")
                {
                    idmServiceUrl = configKeysList.SingleOrDefault(x => x.Key.Trim() == "IDMService").Value;
                    idmTokenServiceUrl = configKeysList.SingleOrDefault(x => x.Key.Trim() == "IDMTokenService").Value;
                    idmEnabled = System.Convert.ToBoolean(configKeysList.SingleOrDefault(x => x.Key.Trim() == "IDMEnabled").Value);
                }

                string userName = "";
                string password = "";
                string domain = "";
                string bhlPath = "";

                // For the "bhl" source, the share credentials are read and the stored password is
                // decrypted. The share path is then looked up for the user's company under a
                // company-specific kiosk id.
                if (thumbSource.Trim().ToLower() == "bhl")
                {
                    GeneratePassword generatePassword = new GeneratePassword();
                    userName = configKeysList.SingleOrDefault(x => x.Key.Trim() == "BHLUsername").Value;
                    domain = configKeysList.SingleOrDefault(x => x.Key.Trim() == "BHLDomainName").Value;
                    password = generatePassword.Decrypt(configKeysList.SingleOrDefault(x => x.Key.Trim() == "BHLPassword").Value);
                    string kioskId = "eInspectionPlus_Search_" + barcodeList.Company;
                    // The module number for cycle count is sent as text, for example "5" if the
                    // enum value is 5.
                    bhlPath = localRepo.getBHLPathByComp(barcodeList.Company, Convert.ToInt16(AppEnums.Module.CycleCount).ToString(), "0", kioskId);
                    // When no company-specific path is found, the lookup is repeated for "ALL"
                    // under the generic kiosk id. The second result is used even if it is also
                    // empty.
                    if (string.IsNullOrEmpty(bhlPath))
                    {
                        kioskId = "eInspectionPlus_Search";
                        bhlPath = localRepo.getBHLPathByComp("ALL", Convert.ToInt16(AppEnums.Module.CycleCount).ToString(), "0", kioskId);
                    }
                }

                List<EquipmentListCycleCount> equipmentsListCC = new List<EquipmentListCycleCount>();

                // Every barcode yields exactly one result entry, even when it matches no rows. The
                // output therefore has as many entries as the input, in the same order, duplicates
                // included.
                foreach (string bcd in barcodeList.Barcode)
                {
                    // This assigns the class-level tenantHelper field again on each pass, so this
                    // field is shared with the other methods of the class.
                    tenantHelper = new TenantHelper();
                    List<string> unitNos = new List<string>();

                    EquipmentListCycleCount equipSearch = new EquipmentListCycleCount();
                    EquipmentListForCycleCountSearch equipmentListForCycleCountSearch = new EquipmentListForCycleCountSearch();
                    equipmentListForCycleCountSearch.EquipmentsList = new List<Model.Application.Equipment>();

                    DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(barcodeList.TenantCode.ToString()));
                    // The ShowExpired value is the config entry whose key is the enum name
                    // ShowExpiredUnit. It is passed as text exactly as stored.
                    List<DbParameter> parameters = new List<DbParameter>()
                    {
                        dbHelper.GetParameter(DBParameter.Barcode, bcd),
                        dbHelper.GetParameter(DBParameter.CompanyName, barcodeList.Company),
                        dbHelper.GetParameter(DBParameter.ShowExpired,configKeysList.SingleOrDefault(x => x.Key.Trim() == AppEnums.AppSettings.ShowExpiredUnit.ToString()).Value)
                    };

                    // The using block disposes the reader before the thumbnails are resolved. All
                    // row data must be copied out inside it.
                    using (DbDataReader dataReader = dbHelper.GetDataReader(DBProperty.SearchBarcodeNo, parameters, System.Data.CommandType.StoredProcedure))
                    {

                        if (dataReader != null && dataReader.HasRows)
                        {

                            // The user and their culture are read only for barcodes that return
                            // rows. This repeats for each such barcode.
                            currentUser = localRepo.GetUserByEmployeeCode(barcodeList.EmployeeCode, barcodeList.TenantCode);

                            List<Model.Common.Localization> resources = new List<Model.Common.Localization>();
                            // Without a user or a culture, resources stays empty, and the status
                            // fields below keep their raw database text.
                            if (currentUser != null && !string.IsNullOrEmpty(currentUser.Culture))
                            {
                                resources = localMgr.GetLocalization(currentUser.Culture, barcodeList.TenantCode);
                            }

                            while (dataReader.Read())
                            {
                                // The trimmed unit number is kept separately, because it is the
                                // key for the thumbnail lookups by every source.
                                string unitNo = dataReader["UNITNO"].ToString().Trim();

                                // Blank PhysicalStatus and Status values stay "". Otherwise the
                                // first resource whose key equals the raw value supplies the text.
                                // For example, if the resources map "AVL" to "Available", the
                                // field gets "Available"; with no match it keeps "AVL".
                                Model.Application.Equipment equipment = new Model.Application.Equipment()
                                {
                                    UnitNo = dataReader["UNITNO"].ToString().Trim(),
                                    SerialNo = dataReader["SERIALNO"].ToString().Trim(),
                                    PhysicalStatus = string.IsNullOrEmpty(dataReader["PHYSICALSTATUS"].ToString().Trim()) ? "" : resources.Where(x => x.ResourceKey == dataReader["PHYSICALSTATUS"].ToString().Trim()).Select(x => x.ResourceValue).FirstOrDefault() ?? dataReader["PHYSICALSTATUS"].ToString().Trim(),
                                    Status = string.IsNullOrEmpty(dataReader["STATUS"].ToString().Trim()) ? "" : resources.Where(x => x.ResourceKey == dataReader["STATUS"].ToString().Trim()).Select(x => x.ResourceValue).FirstOrDefault() ?? dataReader["STATUS"].ToString().Trim(),
                                    Manufacturer = dataReader["MANUFACTURER"].ToString().Trim(),
                                    ManufacturerDesc = dataReader["MANUFACTURERDESC"].ToString().Trim(),
                                    ModelCode = dataReader["MODELCODE"].ToString().Trim(),
                                    ModelDesc = dataReader["MODELDESC"].ToString().Trim(),
                                    BarcodeNo = dataReader["BARCODENO"].ToString().Trim(),
                                    OwnerOffice = dataReader["OWNEROFFICE"].ToString().Trim(),
                                    CurrentOffice = dataReader["CURRENTOFFICE"].ToString().Trim(),
                                    ProductCategory = dataReader["PRODUCTCATEGORY"].ToString().Trim(),
                                    ProductCategoryDesc = dataReader["PRODUCTCATEGORYDESC"].ToString().Trim()
                                };

                                // The "local" and "none" sources set the thumbnail per row right
                                // away. Other sources only queue the unit number and resolve it
                                // after the reader closes.
                                if (thumbSource.Trim().ToLower() == "local")
                                {
                                    equipment.Thumbnail = getThumbAPI(locFileNames,locFiles,unitNo.ToLower(), webApiBase, thumbSource);
                                }
                                else if (thumbSource.Trim().ToLower() == "none")
                                {
                                    equipment.Thumbnail = "";
                                }
                                else
                                {
                                    // Because thumbSource does not change inside the loop, for
                                    // "idm" and "bhl" every row is queued in row order. This makes
                                    // unitNos[i] describe EquipmentsList[i] in the loops below.
                                    // For an unrecognized source no thumbnail is ever assigned.
                                    unitNos.Add(unitNo);
                                }

                                equipmentListForCycleCountSearch.EquipmentsList.Add(equipment);
                            }
                        }
                    }
                    // The count is zero when the reader is null or empty. In that case the
                    // thumbnail step is skipped and an empty list is returned for this barcode.
                    equipmentListForCycleCountSearch.TotalCount = equipmentListForCycleCountSearch.EquipmentsList.Count;

                    if (equipmentListForCycleCountSearch.TotalCount > 0)
                    {
                        if (thumbSource.Trim().ToLower() == "idm")
                        {
                            DocumentManager documentManager = new DocumentManager();
                            List<DownloadUrl> downUrls = null;
                            // With IDMEnabled false, downUrls stays null, and every row falls
                            // through to the default thumbnail link.
                            if (idmEnabled)
                            {
                                downUrls = documentManager.GetThumbUrls(unitNos, idmTokenServiceUrl, idmServiceUrl, barcodeList.TenantCode.ToString(), barcodeList.Company.ToString());
                            }

                            if (downUrls != null && downUrls.Count > 0)
                            {
                                for (int i = 0; i < unitNos.Count; i++)
                                {
                                    // A unit matches only a download entry whose filename equals
                                    // its unit number exactly, and case counts. When several
                                    // entries match, the first one wins.
                                    var durl = downUrls.FirstOrDefault(x => x.filename == unitNos[i]);
                                    if (durl == null)
                                    {
                                        // The fallback is the web API base, the GetThumbnailByLink
                                        // route and the default thumbnail path joined as plain
                                        // text. The path is not URL-encoded.
                                        equipmentListForCycleCountSearch.EquipmentsList[i].Thumbnail = webApiBase + "api/Equipment/GetThumbnailByLink?filePath=" + defaultThumbnail;
                                    }
                                    else
                                    {
                                        equipmentListForCycleCountSearch.EquipmentsList[i].Thumbnail = durl.fileurl;
                                    }
                                }
                            }
                            else
                            {
                                // This branch covers an empty or missing reply. Every queued unit
                                // gets the same default link.
                                for (int i = 0; i < unitNos.Count; i++)
                                {
                                    equipmentListForCycleCountSearch.EquipmentsList[i].Thumbnail = webApiBase + "api/Equipment/GetThumbnailByLink?filePath=" + defaultThumbnail;
                                }
                            }
                        }
                        else if (thumbSource.Trim().ToLower() == "bhl")
                        {
                            // getBHLShare receives the default thumbnail and the share
                            // credentials. The loop reads fileUrls[i], so the returned list must
                            // have at least unitNos.Count entries in the same order, or
                            // ArgumentOutOfRangeException is thrown.
                            List<string> fileUrls = this.getBHLShare(bhlPath, barcodeList.Company, unitNos, domain, userName, password, webApiBase, defaultThumbnail, barcodeList.TenantCode);
                            for (int i = 0; i < unitNos.Count; i++)
                            {
                                equipmentListForCycleCountSearch.EquipmentsList[i].Thumbnail = fileUrls[i];
                            }
                        }
                    }

                    // The key is the barcode exactly as scanned, untrimmed, so callers can match
                    // each result to their input.
                    equipSearch.key = bcd;
                    equipSearch.value = equipmentListForCycleCountSearch;

                    equipmentsListCC.Add(equipSearch);
                }

                return equipmentsListCC;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Saves the cycle count data.
        /// </summary>
        /// <param name="unitNo">The unit no.</param>
        /// <param name="ownerOffice">The owner office.</param>
        /// <param name="currentOffice">The current office.</param>
        /// <param name="company">The company.</param>
        /// <returns></returns>
        public bool SaveCycleCountData(string unitNo, string ownerOffice, string currentOffice, string appCurrentOffice, string company, string employeeCode, string tenantCode)
        {
            try
            {
                EquipManager equipManager = new EquipManager();
                // Passes all arguments unchanged and returns EquipManager's result. The owner,
                // current and app current offices are separate inputs there.
                return equipManager.SaveCycleCountData(unitNo, ownerOffice, currentOffice, appCurrentOffice, company, employeeCode, tenantCode);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Saves the multiple cycle count data.
        /// </summary>
        /// <param name="barcodeList">The barcode list.</param>
        /// <returns></returns>
        public List<EquipmentListCycleCount> SaveMultipleCycleCountData_old(BarcodeList barcodeList)
        {
            try
            {
                EquipManager equipManager = new EquipManager();
                // Forwards to EquipManager's method of the same name and returns its per-barcode
                // results.
                return equipManager.SaveMultipleCycleCountData_old(barcodeList);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<EquipmentListCycleCount> SaveMultipleCycleCountData(BarcodeList barcodeList)
        {
            try
            {
                EquipManager equipManager = new EquipManager();
                // Forwards the whole barcode list to EquipManager in one call and returns its
                // list.
                return equipManager.SaveMultipleCycleCountData(barcodeList);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the line of business.
        /// </summary>
        /// <param name="company">The company.</param>
        /// <param name="tenantCode">The tenant code.</param>
        /// <param name="SearchCriteria">The search criteria.</param>
        /// <returns></returns>
        public LOBList GetLineOfBusiness(string company, string tenantCode, string SearchCriteria)
        {
            try
            {
                LOBList lobList = new LOBList();
                // The list is created before the query, so callers get an empty list rather than
                // null when nothing matches.
                lobList.lobs = new List<ERPLOB>();
                tenantHelper = new TenantHelper();
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode));
                List<DbParameter> parameters = new List<DbParameter>()
                {
                   dbHelper.GetParameter(DBParameter.CompanyName, company),
                   dbHelper.GetParameter(DBParameter.SearchCriteria, SearchCriteria)
                };

                // Each row's LineOfBusiness and Description columns become one entry, trimmed of
                // padding.
                using (DbDataReader dataReader = dbHelper.GetDataReader(DBProperty.GetLineOfBusiness, parameters, System.Data.CommandType.StoredProcedure))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            ERPLOB lob = new ERPLOB()
                            {
                                LOBCode = dataReader["LineOfBusiness"].ToString().Trim(),
                                LOBDescription = dataReader["Description"].ToString().Trim()
                            };

                            lobList.lobs.Add(lob);
                        }
                        // TotalCount is set only when rows exist. Otherwise it keeps the default
                        // value of LOBList.
                        lobList.TotalCount = lobList.lobs.Count();
                    }
                }

                return lobList;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the equipment office.
        /// </summary>
        /// <param name="company">The company.</param>
        /// <param name="userid">The userid.</param>
        /// <param name="tenantCode">The tenant code.</param>
        /// <param name="scCode">service center code</param>
        /// <returns></returns>
        public List<EquipmentOffice> GetEquipmentOffice(string company, string userid, string tenantCode, string scCode = "")
        {
            try
            {
                string serviceCenterList = string.Empty;
                Data.Local.LocalRepository localRepo = new Data.Local.LocalRepository(cs.SetContext(tenantCode));
                // Convert.ToInt32 throws FormatException for a non-numeric userid. The user's
                // service centers are loaded even when scCode is given and will replace them.
                List<Model.Common.ServiceCenter> lstServiceCenter = localRepo.GetServiceCentersByUser(Convert.ToInt32(userid), company, tenantCode);

                // A given scCode becomes the only entry, with single quotes doubled: O'Neil
                // becomes 'O''Neil'.
                if (scCode != null && scCode != "")
                {
                    serviceCenterList = string.Join(",", new string[] { "'" + scCode.Replace("'", "''") + "'" });
                }
                else
                {
                    // Otherwise each of the user's centers is quoted and joined with commas, so A1
                    // and B2 give 'A1','B2'. A null code gives '' because the ?. yields null and
                    // concatenation treats it as empty. A user with no centers gives an empty
                    // string.
                    serviceCenterList = string.Join(",", lstServiceCenter.Select(c => "'" + c.ServCntr?.Replace("'", "''") + "'"));
                }

                List<EquipmentOffice> lstEquipmentOffice = new List<EquipmentOffice>();
                tenantHelper = new TenantHelper();
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode));
                List<DbParameter> parameters = new List<DbParameter>()
                {
                   dbHelper.GetParameter(DBParameter.Company, company),
                   dbHelper.GetParameter(DBParameter.ServCntrList, serviceCenterList)
                   
                };

                // The quoted list is sent as a single text parameter next to the company.
                using (DbDataReader dataReader = dbHelper.GetDataReader(DBProperty.GetEquipmentOffices, parameters, System.Data.CommandType.StoredProcedure))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            EquipmentOffice equipOffice = new EquipmentOffice()
                            {
                                ServiceCenter = dataReader["ServiceCenter"].ToString().Trim(),
                                EquipmetOfficeCode = dataReader["EQOfficeCode"].ToString().Trim(),
                                EquipmentOfficeDesc = dataReader["EQOfficeDesc"].ToString().Trim()
                            };

                            // Rows keep the reader's order. An empty reader returns an empty list,
                            // not null.
                            lstEquipmentOffice.Add(equipOffice);
                        }
                    }
                }

                return lstEquipmentOffice;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Finds the models.
        /// </summary>
        /// <param name="valuePairs">The search values.</param>
        /// <returns></returns>
        public ModelList findModels(Dictionary<string, string> valuePairs)
        {
            try
            {
                // The dictionary indexer throws KeyNotFoundException if TenantCode, EmployeeCode,
                // Model or Company is absent.
                Data.Local.LocalRepository localRepo = new Data.Local.LocalRepository(cs.SetContext(valuePairs["TenantCode"].ToString()));
                // Unlike the cycle-count lookup, the config keys are read here with the caller's
                // employee code.
                List<Data.Local.Models.MstApplicationConfiguration> configKeysList = localRepo.GetAllAppConfigDetails(valuePairs["TenantCode"].ToString(), valuePairs["EmployeeCode"].ToString());
                ModelList modelList = new ModelList();
                modelList.models = new List<ERPModel>();
                tenantHelper = new TenantHelper();
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(valuePairs["TenantCode"]));
                List<DbParameter> parameters = new List<DbParameter>()
                {
                   dbHelper.GetParameter(DBParameter.ModelCode, valuePairs["Model"]),
                   dbHelper.GetParameter(DBParameter.CompanyName, valuePairs["Company"]),
                   dbHelper.GetParameter(DBParameter.PageSize, configKeysList.SingleOrDefault(x =>x.Key.Trim() =="FetchRecordsCount").Value),
                };

                using (DbDataReader dataReader = dbHelper.GetDataReader(DBProperty.FindModels, parameters, System.Data.CommandType.StoredProcedure))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            ERPModel model = new ERPModel()
                            {
                                ModelName = dataReader["MODELCODE"].ToString().Trim(),
                                ModelDesc = dataReader["MODELDESC"].ToString().Trim(),
                                ManufacturerCode = dataReader["ManufacturerCode"].ToString().Trim(),
                                ManufacturerDescription = dataReader["ManufacturerDescription"].ToString().Trim(),
                                EquipmentType = dataReader["EquipmentType"].ToString().Trim(),
                                ProductCategory = dataReader["ProductCategory"].ToString().Trim(),
                                LOBCode = dataReader["LOBCode"].ToString().Trim(),
                                LOBDescription = dataReader["LOBDescription"].ToString().Trim(),
                                ModelID = dataReader["ModelID"].ToString().Trim()
                            };

                            modelList.models.Add(model);
                        }
                        // As with lines of business, TotalCount is set only when the reader
                        // returned rows.
                        modelList.TotalCount = modelList.models.Count();
                    }
                }

                return modelList;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool ChangeRentReady(string unitNo, string company, string tenantCode, string rentReady, string activityType)
        {
            try
            {
                bool response = false;

                Data.Local.LocalRepository localRepo = new Data.Local.LocalRepository(cs.SetContext(tenantCode));
                // With ShowRentReady false, the method returns false without touching the tenant
                // database. A null config entry throws NullReferenceException, and text other than
                // true or false throws FormatException.
                if (Convert.ToBoolean(localRepo.GetAppConfigDetails("ShowRentReady", tenantCode, string.Empty).Value))
                {
                    localRepo.GetActions(Convert.ToInt16(AppEnums.Module.CycleCount));

                    tenantHelper = new TenantHelper();
                    DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode));
                    List<DbParameter> parameters = new List<DbParameter>()
                    {
                       dbHelper.GetParameter(DBParameter.UnitNo, unitNo),
                       dbHelper.GetParameter(DBParameter.CompanyName, company),
                       dbHelper.GetParameter(DBParameter.RentReady, rentReady),
                       dbHelper.GetParameter(DBParameter.ActivityType, Convert.ToInt32(activityType))
                    };

                    using (DbDataReader dataReader = dbHelper.GetDataReader(DBProperty.SaveRentReady, parameters, System.Data.CommandType.StoredProcedure))
                    {
                        // Success is judged by RecordsAffected. A count of 0, or the -1 that
                        // ADO.NET reports when nothing was changed, leaves the result false.
                        if (dataReader != null && dataReader.RecordsAffected > 0)
                        {
                            response = true;
                        }
                    }
                }

                return response;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool UpdateRentalOffice(string empCode, string unitNo, string transactionId, string culture, string timeZone, string email, string prevRentalOffice, string company, string activityType, string rentalContractNo, string rentalPositionNo, string tenantCode)
        {
            try
            {
                RentalContractManager rentalContractManager = new RentalContractManager();

                // transactionId must parse as an integer. All other values, activityType included,
                // are passed on as text, and the manager's boolean is returned.
                return rentalContractManager.UpdateRentalContractOffice(empCode, unitNo, Convert.ToInt32(transactionId), culture, timeZone, email, prevRentalOffice, company, activityType, rentalContractNo, rentalPositionNo, tenantCode);
            }
            catch (Exception)
            {

                throw;
            }

        }

        public RentalInfo UpdateRentalContractStatusInExtend(string culture, string email, string timeZone, string company, string serviceCenter, string customerCode, string questionCode, string question, string unitNo, string answer, string transactionId, string rentalContractNo, string rentalPositionNo, string employeeCode, string tenantCode, string rentalReturnDate)
        {
            try
            {
                RentalContractManager rentalContractManager = new RentalContractManager();
                // Every argument, including transactionId and rentalReturnDate, is passed on as
                // text. The RentalInfo built by the contract manager is returned unchanged.
                return rentalContractManager.UpdateContractStatusInExtend(culture, email, timeZone, company, serviceCenter, customerCode, questionCode, question, unitNo, answer, transactionId, rentalContractNo, rentalPositionNo, employeeCode, tenantCode, rentalReturnDate);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
