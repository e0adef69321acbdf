/*
 * Looks up equipment units by barcode through a stored procedure and returns them with localized
 * statuses and a thumbnail link for each row. The method reads tenant settings first, and the
 * ThumbSource setting chooses where thumbnails come from: a local folder, the IDM service, a BHL
 * share, or nothing. Local thumbnails are set while the rows are read. For IDM and BHL, the unit
 * numbers are collected in row order and resolved in one batch after the reader closes. The method
 * also reassigns the class's tenantHelper field.
 */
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

namespace eInspectionPlus.Master
{
    public partial class EquipmentManager
    {
		/// <summary>
		/// Reads the TenantCode, EmployeeCode, Company and BarcodeNo keys from valuePairs, and each
		/// one must be present. Any config key read through SingleOrDefault(...).Value must appear
		/// exactly once: a missing key gives a null dereference, and a duplicate key makes
		/// SingleOrDefault throw.
		/// </summary>
		public EquipmentListForSearch findUnitByBarcode(Dictionary<string, string> valuePairs)
        {
            try
            {
				List<string> unitNos = new List<string>();
                LocalizationManager objLocalizationMgr = new LocalizationManager();
                
                MstUser objMstUser = null;
                LocalRepository objLocalRepository = new LocalRepository(cs.SetContext(valuePairs["TenantCode"].ToString()));
                List<MstApplicationConfiguration> lstAppConfigs = objLocalRepository.GetAllAppConfigDetails(valuePairs["TenantCode"].ToString(), valuePairs["EmployeeCode"].ToString());
				string thumbSource = lstAppConfigs.SingleOrDefault(x => x.Key == "ThumbSource").Value;
                string searchPath = lstAppConfigs.SingleOrDefault(x => x.Key == "ThumbLocalUrl").Value + "/EquipmentImages/Thumbnail/";
                string virtualPath = lstAppConfigs.SingleOrDefault(x => x.Key == "WebAPIBase").Value;
                string defaultThumbnail = searchPath + "default.png";
                unitNos = new List<string>();
                string[] files = null;
                string[] fileNames = null;

                // The source name is trimmed and lower-cased in every comparison, so " Local " and
                // "LOCAL" both select the local folder.
                if (thumbSource.Trim().ToLower() == "local")
                {
                    // The full paths and the names without extensions stay index-aligned, because
                    // fileNames is projected straight from files. getThumbAPI receives both arrays
                    // together.
                    files = Directory.GetFiles(searchPath);
                    fileNames = files.Select(Path.GetFileNameWithoutExtension).ToArray();
                }

                string idmServiceUrl = "";
                string idmTokenServiceUrl = "";
                bool idmEnabled = false;
                // The IDM settings are only read when IDM is the source, so other tenants don't
                // need these keys. IDMEnabled must parse as a boolean, or Convert.ToBoolean
                // throws.
                if (thumbSource.Trim().ToLower() == "idm")
                {
                    idmServiceUrl = lstAppConfigs.SingleOrDefault(x => x.Key == "IDMService").Value;
                    idmTokenServiceUrl = lstAppConfigs.SingleOrDefault(x => x.Key == "IDMTokenService").Value;
                    idmEnabled = Convert.ToBoolean(lstAppConfigs.SingleOrDefault(x => x.Key == "IDMEnabled").Value);
                }

                string username = "";
                string passwd = "";
                string decryptedPasswd = "";
                string sharePath = "";
                
                if (thumbSource.Trim().ToLower() == "bhl")
                {
                    GeneratePassword objGeneratePassword = new GeneratePassword();
                    username = lstAppConfigs.SingleOrDefault(x => x.Key == "BHLUsername").Value;
                    passwd = lstAppConfigs.SingleOrDefault(x => x.Key == "BHLPassword").Value;
                    // Only the decrypted password is passed on later. The raw value in passwd is
                    // not used after this.
                    decryptedPasswd = objGeneratePassword.Decrypt(lstAppConfigs.SingleOrDefault(x => x.Key == "BHLPassword").Value);
                    string kioskId = "eInspectionPlus_Search_" + valuePairs["Company"];
                    sharePath = objLocalRepository.getBHLPathByComp(valuePairs["Company"], Convert.ToInt16(AppEnums.Module.Equipment).ToString(), "0", kioskId);
                    
                    // If no share is configured under the company-specific kiosk id, the lookup
                    // falls back to the "ALL" company with the generic kiosk id. For example,
                    // company C1 is tried as "eInspectionPlus_Search_C1" first.
                    if (string.IsNullOrEmpty(sharePath))
                    {
                        kioskId = "eInspectionPlus_Search";
                        sharePath = objLocalRepository.getBHLPathByComp("ALL", Convert.ToInt16(AppEnums.Module.Equipment).ToString(), "0", kioskId);
                    }
                }

                tenantHelper = new TenantHelper();
                EquipmentListForSearch equipmentList = new EquipmentListForSearch();
                equipmentList.EquipmentsList = new List<Model.Application.Equipment>();

                // The search runs against the tenant's EInspStretchApp database. The page size and
                // expired-unit flag are passed to the procedure as raw config strings.
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(valuePairs["TenantCode"]), DBHelper.DatabaseType.EInspStretchApp);
                var parameters = new List<DbParameter>
                {
                    dbHelper.GetParameter(DBParameter.SerialNo, valuePairs["BarcodeNo"]),
                    dbHelper.GetParameter(DBParameter.CompanyName, valuePairs["Company"]),
                    dbHelper.GetParameter(DBParameter.PageSize, lstAppConfigs.SingleOrDefault(x=>x.Key == "FetchRecordsCount").Value),
                    dbHelper.GetParameter(DBParameter.ShowExpired, lstAppConfigs.SingleOrDefault(x=>x.Key == "ShowExpiredUnit").Value)
                };

                // If the reader is null or has no rows, nothing is added. The method then returns
                // an empty list with TotalCount 0 and skips all thumbnail work.
                using (DbDataReader reader = dbHelper.GetDataReader(DBProperty.FindBarcodeNumber, parameters, CommandType.StoredProcedure))
                {
                    if (reader != null)
                    {
                        if (reader.HasRows)
                        {
                            // The user and the culture-specific resources are only loaded when
                            // rows exist. With no user or an empty culture, lstlocWithCulture
                            // stays empty and statuses fall back to their raw codes.
                            objMstUser = objLocalRepository.GetUserByEmployeeCode(valuePairs["EmployeeCode"], valuePairs["TenantCode"]);
                            List<Localization> lstlocWithCulture = new List<Localization>();
                            if (objMstUser != null && !string.IsNullOrEmpty(objMstUser.Culture))
                            {
                                lstlocWithCulture = objLocalizationMgr.GetLocalization(objMstUser.Culture, valuePairs["TenantCode"]);
                            }
                            while (reader.Read())
                            {
                                string unitNo = reader["UNITNO"].ToString().Trim();
                                // PhysicalStatus and Status are translated by matching the trimmed
                                // code against ResourceKey. An unmatched code is kept as is, and a
                                // blank column becomes "". For example, code "ACT" with no
                                // resource stays "ACT".
                                var equipment = new Model.Application.Equipment
                                {
                                    UnitNo = reader["UNITNO"].ToString().Trim(),
                                    SerialNo = reader["SERIALNO"].ToString().Trim(),
                                    BarcodeNo = reader["BARCODENO"].ToString().Trim(),
                                    PhysicalStatus = !string.IsNullOrEmpty(reader["PHYSICALSTATUS"].ToString().Trim()) ? lstlocWithCulture.Where(x => x.ResourceKey == reader["PHYSICALSTATUS"].ToString().Trim()).Select(s => s.ResourceValue).FirstOrDefault() ?? reader["PHYSICALSTATUS"].ToString().Trim() : ""
                                    ,
                                    Status = !string.IsNullOrEmpty(reader["STATUS"].ToString().Trim()) ? lstlocWithCulture.Where(x => x.ResourceKey == reader["STATUS"].ToString().Trim()).Select(s => s.ResourceValue).FirstOrDefault() ?? reader["STATUS"].ToString().Trim() : ""
                                    ,
                                    Manufacturer = reader["MANUFACTURER"].ToString().Trim(),
                                    ManufacturerDesc = reader["MANUFACTURERDESC"].ToString().Trim(),
                                    ModelCode = reader["MODELCODE"].ToString().Trim(),
                                    ModelDesc = reader["MODELDESC"].ToString().Trim()
                                };

                                if (thumbSource.Trim().ToLower() == "local")
                                {
                                    equipment.Thumbnail = getThumbAPI(fileNames, files, unitNo, virtualPath, thumbSource);
                                }
                                else if(thumbSource.Trim().ToLower() == "none")
                                {
                                    equipment.Thumbnail = "";
                                }
                                else
                                {
                                    // For IDM and BHL, every row adds exactly one unit number
                                    // here. That is why unitNos[i] lines up with EquipmentsList[i]
                                    // in the loops below. If rows were added to one list without
                                    // the other, the loops would assign thumbnails to the wrong
                                    // units.
                                    unitNos.Add(unitNo);
                                }

                                equipmentList.EquipmentsList.Add(equipment);
                            }
                        }
                    }
                }

                // TotalCount is the number of rows the procedure returned, not a separate total
                // from the database.
                equipmentList.TotalCount = equipmentList.EquipmentsList.Count;

                if (equipmentList.TotalCount > 0)
                {
                    if (thumbSource.Trim().ToLower() == "idm")
                    {
                        DocumentManager objDocumentManager = new DocumentManager();
                        List<DownloadUrl> lstdlUrl = null;
                        // When IDM is disabled, lstdlUrl stays null and every unit falls through
                        // to the default thumbnail.
                        if (idmEnabled)
                        {
                            lstdlUrl = objDocumentManager.GetThumbUrls(unitNos, idmTokenServiceUrl, idmServiceUrl, valuePairs["TenantCode"].ToString(), valuePairs["Company"].ToString());
                        }
                        if (lstdlUrl != null && lstdlUrl.Count > 0)
                        {
                            for (int i = 0; i < unitNos.Count; i++)
                            {
                                // Download URLs are matched to units by filename equal to the unit
                                // number. Units with no match get the default link. With units U1
                                // and U2 and only U2 returned, U1 gets the default and U2 gets its
                                // fileurl.
                                DownloadUrl downloadUrl = lstdlUrl.FirstOrDefault(x => x.filename == unitNos[i]);
                                if (downloadUrl == null)
                                {
                                    // The default link is the WebAPIBase value followed by the
                                    // thumbnail-by-link route, with the default.png path under
                                    // ThumbLocalUrl as filePath.
                                    equipmentList.EquipmentsList[i].Thumbnail = virtualPath + "api/Equipment/GetThumbnailByLink?filePath=" + defaultThumbnail;
                                }
                                else
                                {
                                    equipmentList.EquipmentsList[i].Thumbnail = downloadUrl.fileurl;
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < unitNos.Count; i++)
                            {
                                equipmentList.EquipmentsList[i].Thumbnail = virtualPath + "api/Equipment/GetThumbnailByLink?filePath=" + defaultThumbnail;
                            }
                        }
                    }
                    else if (thumbSource.Trim().ToLower() == "bhl")
                    {
                        // The result is read by position. It must hold at least one entry per unit
                        // number, in the same order as unitNos, or the indexing below throws or
                        // mismatches thumbnails.
                        var imgUrlList = getBHLShare(sharePath, valuePairs["Company"], unitNos, lstAppConfigs.SingleOrDefault(x => x.Key == "BHLDomainName").Value, username, decryptedPasswd, virtualPath, defaultThumbnail, valuePairs["TenantCode"]);
                        for (int i = 0; i < unitNos.Count; i++)
                        {
                            equipmentList.EquipmentsList[i].Thumbnail = imgUrlList[i];
                        }
                    }
                }
                return equipmentList;
            }
            catch (Exception)
            {
                // A bare throw rethrows the exception unchanged, with its original stack trace.
                // Callers see the same failure as if there were no try block.
                throw;
            }
        }
    }
}
