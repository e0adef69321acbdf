/*
 * Looks up equipment for a cycle count by barcode and attaches a thumbnail link to each result.
 * Tenant configuration first selects the thumbnail provider ("local", "idm", "bhl" or "none") and
 * loads that provider's settings. A stored procedure on the tenant's ERP database then returns the
 * matching units, whose status texts are localized for the requesting user. Local thumbnails are
 * set while rows are read; IDM and BHL units are collected and their thumbnails are filled in one
 * batch afterwards.
 */
#region Namespaces
using System;
using System.Collections.Generic;
//External system defined
using System.Linq;
using System.Data.Common;
// eInspection defined
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Common;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Data.Local.Models;
using System.IO;
using eInspectionPlus.DocumentManagement;
using eInspectionPlus.Model.IDM;
#endregion

namespace eInspectionPlus.Master
{
    public partial class EquipmentManager
    {
        /// <summary>
        /// Expects the keys TenantCode, EmployeeCode, Company and Barcode in valuePairs; a missing
        /// key throws KeyNotFoundException.
        /// </summary>
        public EquipmentListForSearch getDetailsForCycleCount(Dictionary<string, string> valuePairs)
        {
            try
            {
                List<string> unitNos;
                unitNos = new List<string>();
                LocalizationManager locMger = new LocalizationManager();
                LocalRepository localRepository = new LocalRepository(cs.SetContext(valuePairs["TenantCode"].ToString()));
                MstUser user = null;
                // Each configuration key read below with SingleOrDefault must appear exactly once:
                // a missing key makes .Value throw on null, and a duplicate key makes
                // SingleOrDefault throw.
                List<MstApplicationConfiguration> appConfig = localRepository.GetAllAppConfigDetails(valuePairs["TenantCode"].ToString(), valuePairs["EmployeeCode"].ToString());
                string eqThumbProvider = appConfig.SingleOrDefault(x => x.Key == "ThumbSource").Value;
                string eqThumbDefaultImgPath = appConfig.SingleOrDefault(x => x.Key == "ThumbLocalUrl").Value + "/EquipmentImages/Thumbnail/";
                string eqThumbDefaultApiImgPath = appConfig.SingleOrDefault(x => x.Key == "WebAPIBase").Value;
                // The fallback image's path is built from the local thumbnail folder and later
                // passed to the GetThumbnailByLink API for IDM units without a thumbnail and,
                // through getBHLShare, for BHL units.
                string eqThumbDefaultFilePath = eqThumbDefaultImgPath + "default.png";

                string[] files = null;
                string[] fileNames = null;
                // Provider names are trimmed and lower-cased before each comparison, so " Local "
                // and "LOCAL" both select the local branch.
                if (eqThumbProvider.Trim().ToLower() == "local")
                {
                    // The folder is listed once, before the query, so every row can be matched
                    // against the same in-memory list. Directory.GetFiles throws if the folder
                    // does not exist.
                    files = Directory.GetFiles(eqThumbDefaultImgPath);
                    fileNames = files.Select(p => Path.GetFileNameWithoutExtension(p)).ToArray();
                }
                string idmServiceUrl = "";
                string idmTokenServiceUrl = "";
                bool idmEnabled = false;
                if (eqThumbProvider.Trim().ToLower() == "idm")
                {
                    idmServiceUrl = appConfig.SingleOrDefault(x => x.Key == "IDMService").Value;
                    idmTokenServiceUrl = appConfig.SingleOrDefault(x => x.Key == "IDMTokenService").Value;
                    // Only read for the "idm" provider. When IDMEnabled is false, no IDM call is
                    // made later and every unit gets the default thumbnail.
                    idmEnabled = Convert.ToBoolean(appConfig.SingleOrDefault(x => x.Key == "IDMEnabled").Value);
                }
                string bhlDomain = "";
                string bhlUser = "";
                string bhlpass = "";
                string path = "";
                if (eqThumbProvider.Trim().ToLower() == "bhl")
                {
                    GeneratePassword generatePassword = new GeneratePassword();
                    bhlDomain = appConfig.SingleOrDefault(x => x.Key == "BHLDomainName").Value;
                    bhlUser = appConfig.SingleOrDefault(x => x.Key == "BHLUsername").Value;
                    // The stored password is decrypted before use; the plain value exists only in
                    // this local variable.
                    bhlpass = generatePassword.Decrypt(appConfig.SingleOrDefault(x => x.Key == "BHLPassword").Value);
                    string kioskId = "eInspectionPlus_Search_" + valuePairs["Company"];
                    // First looks for a share path registered for this company's own kiosk id.
                    path = localRepository.getBHLPathByComp(valuePairs["Company"], Convert.ToInt16(AppEnums.Module.EquipmentImages).ToString(), "0", kioskId);
                    if (string.IsNullOrEmpty(path))
                    {
                        // If the company has no path, falls back to the general kiosk id
                        // registered under "ALL".
                        kioskId = "eInspectionPlus_Search"; //GeneralProgram
                        path = localRepository.getBHLPathByComp("ALL", Convert.ToInt16(AppEnums.Module.EquipmentImages).ToString(), "0", kioskId);
                    }
                }
                tenantHelper = new TenantHelper();
                EquipmentListForSearch searchResult = new EquipmentListForSearch();
                searchResult.EquipmentsList = new List<Model.Application.Equipment>();
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(valuePairs["TenantCode"]), DBHelper.DatabaseType.ERP);

                List<DbParameter> parameters = new List<DbParameter>();
                parameters.Add(dbHelper.GetParameter(DBParameter.Barcode, valuePairs["Barcode"]));
                parameters.Add(dbHelper.GetParameter(DBParameter.CompanyName, valuePairs["Company"]));
                // ShowExpiredUnit is passed through as its raw configuration string; the stored
                // procedure decides how expired units are filtered.
                parameters.Add(dbHelper.GetParameter(DBParameter.ShowExpired, appConfig.SingleOrDefault(x=>x.Key == "ShowExpiredUnit").Value));
            
                using (DbDataReader dataReader = dbHelper.GetDataReader(DBProperty.SearchBarcodeNo, parameters, System.Data.CommandType.StoredProcedure))
                {
                    // The user and the localization table are loaded only when the query returns
                    // rows, so an empty search makes no extra lookups.
                    if (dataReader != null && dataReader.HasRows)
                    {
                        user = localRepository.GetUserByEmployeeCode(valuePairs["EmployeeCode"], valuePairs["TenantCode"]);
                        List<Localization> localResources = new List<Localization>();

                        // Without a user or a culture, localResources stays empty, so the raw
                        // status codes are shown.
                        if (user != null && !string.IsNullOrEmpty(user.Culture))
                            localResources = locMger.GetLocalization(user.Culture, valuePairs["TenantCode"]);

                        while (dataReader.Read())
                        {
                            string unitNo = dataReader["UNITNO"].ToString().Trim();
                            // Status texts are looked up with a resource key made of a prefix and
                            // the code. For example, STATUS "X" is looked up as "138X", and
                            // PHYSICALSTATUS "X" as "144X". If no entry matches, the trimmed code
                            // itself is used. An empty code gives "".
                            Model.Application.Equipment eq = new Model.Application.Equipment()
                            {
                                UnitNo = dataReader["UNITNO"].ToString().Trim(),
                                SerialNo = dataReader["SERIALNO"].ToString().Trim(),
                                PhysicalStatus = !string.IsNullOrEmpty(dataReader["PHYSICALSTATUS"].ToString().Trim()) ? localResources.Where(x => x.ResourceKey == "144" + dataReader["PHYSICALSTATUS"].ToString().Trim()).Select(y => y.ResourceValue).FirstOrDefault() ?? dataReader["PHYSICALSTATUS"].ToString().Trim() : "",
                                Status = !string.IsNullOrEmpty(dataReader["STATUS"].ToString().Trim()) ? localResources.Where(x => x.ResourceKey == "138" + dataReader["STATUS"].ToString().Trim()).Select(y => y.ResourceValue).FirstOrDefault() ?? dataReader["STATUS"].ToString().Trim() : "",
                                Manufacturer = dataReader["MANUFACTURER"].ToString().Trim(),
                                ManufacturerDesc = dataReader["MANUFACTURERDESC"].ToString().Trim(),
                                ModelCode = dataReader["MODELCODE"].ToString().Trim(),
                                ModelDesc = dataReader["MODELDESC"].ToString().Trim(),
                                BarcodeNo = dataReader["BARCODENO"].ToString().Trim(),
                                OwnerOffice = dataReader["OWNEROFFICE"].ToString().Trim(),
                                CurrentOffice = dataReader["CURRENTOFFICE"].ToString().Trim(),
                            };

                            if (eqThumbProvider.Trim().ToLower() == "local")
                            {
                                // Local thumbnails are resolved per row from the directory listing
                                // taken before the query.
                                eq.Thumbnail = getThumbAPI(fileNames, files, unitNo, eqThumbDefaultApiImgPath, eqThumbProvider);
                            }
                            else if (eqThumbProvider.Trim().ToLower() == "none")
                            {
                                eq.Thumbnail = "";
                            }
                            else
                            {
                                // For "idm", "bhl" or any other provider, every row adds its unit
                                // number here. This keeps unitNos[j] and EquipmentsList[j] on the
                                // same unit, which the index-based loops below rely on.
                                unitNos.Add(unitNo);
                            }

                            searchResult.EquipmentsList.Add(eq);
                        }
                    }
                }
                // TotalCount is the number of rows read; with no rows it is 0 and the thumbnail
                // step is skipped.
                searchResult.TotalCount = searchResult.EquipmentsList.Count;

                if (searchResult.TotalCount > 0)
                {
                    if (eqThumbProvider.Trim().ToLower() == "idm")
                    {
                        DocumentManager documentManager = new DocumentManager();
                        List<DownloadUrl> downloadThumbUrls = null;
                        if(idmEnabled)
                        {
                            // Requests thumbnail links for all collected unit numbers in a single
                            // call.
                            downloadThumbUrls = documentManager.GetThumbUrls(unitNos, idmTokenServiceUrl, idmServiceUrl, valuePairs["TenantCode"].ToString(), valuePairs["Company"].ToString());
                        }
                        
                        if (downloadThumbUrls != null && downloadThumbUrls.Count > 0)
                        {
                            for (int j = 0; j < unitNos.Count; j++)
                            {
                                // A returned entry is matched to a unit when its filename equals
                                // the unit number. Two entries with the same filename make
                                // SingleOrDefault throw.
                                var downloadThumbUrl = downloadThumbUrls.SingleOrDefault(x => x.filename == unitNos[j]);
                                if (downloadThumbUrl == null)
                                {
                                    // A unit with no returned link gets a link to the default
                                    // image served through the Web API.
                                    searchResult.EquipmentsList[j].Thumbnail = eqThumbDefaultApiImgPath + "api/Equipment/GetThumbnailByLink?filePath=" + eqThumbDefaultFilePath;
                                }
                                else
                                {
                                    searchResult.EquipmentsList[j].Thumbnail = downloadThumbUrl.fileurl;
                                }
                            }
                        }
                        else
                        {
                            // When IDM is disabled or returns nothing, every unit gets the default
                            // image link.
                            for (int j = 0; j < unitNos.Count; j++)
                            {
                                searchResult.EquipmentsList[j].Thumbnail = eqThumbDefaultApiImgPath + "api/Equipment/GetThumbnailByLink?filePath=" + eqThumbDefaultFilePath;
                            }
                        }
                    }
                    else if (eqThumbProvider.Trim().ToLower() == "bhl")
                    {
                        // getBHLShare receives the share path, the credentials and the default
                        // image path. The loop below reads its result by position, so the list
                        // must have one entry per unit number, in the same order.
                        List<string> thumbnails = getBHLShare(path, valuePairs["Company"], unitNos, bhlDomain, bhlUser, bhlpass, eqThumbDefaultApiImgPath, eqThumbDefaultFilePath, valuePairs["TenantCode"]);
                        for (int j = 0; j < unitNos.Count; j++)
                        {
                            searchResult.EquipmentsList[j].Thumbnail = thumbnails[j];
                        }
                    }
                }
                return searchResult;
            }
            catch (Exception)
            {
                // Rethrows the original exception unchanged, keeping its stack trace for the
                // caller.
                throw;
            }
        }
    }
}
