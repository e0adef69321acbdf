/*
 * Looks up equipment units or parts by number for one tenant and company, and attaches a thumbnail
 * link to each hit. Both methods follow the same path: read the tenant's application settings from
 * the local repository, prepare what the configured thumbnail source needs (a local folder
 * listing, IDM service settings, or a BHL share path and credentials), run a stored procedure
 * through DBHelper, build one result object per row, then fill thumbnails either row by row or in
 * a single pass after reading. The valuePairs dictionary must hold TenantCode, EmployeeCode and
 * Company, plus UnitNo or PartNo, because the indexer throws on a missing key. Each call also
 * assigns the shared tenantHelper field.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.IDM;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using eInspectionPlus.Data.Local;
using System.Reflection;
using System.Data.Common;
using eInspectionPlus.DocumentManagement;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Data.ERP;

namespace eInspectionPlus.Master
{
    public partial class EquipmentManager
    {
        /// <summary>
        /// Searches units matching valuePairs["UnitNo"] within valuePairs["Company"] and returns
        /// them with translated statuses and thumbnail links, plus TotalCount set to the number of
        /// rows read.
        /// </summary>
        public EquipmentListForSearch findUnitNumbers(Dictionary<string, string> valuePairs)
        {
            try
            {
                // Collects the unit numbers whose thumbnails are resolved in bulk after the reader
                // closes; in IDM or BHL mode it grows in step with EquipmentsList.
                List<string> unitNos = new List<string>();
                LocalizationManager lMgr = new LocalizationManager();
                MstUser usr = null;
                // The repository is built for the tenant's context, so settings, user and BHL path
                // lookups below all read that tenant's data.
                LocalRepository localRepo = new LocalRepository(cs.SetContext(valuePairs["TenantCode"].ToString()));
                // Settings are fetched once for the tenant and employee and reused for every key
                // lookup below and for the procedure parameters.
                List<MstApplicationConfiguration> allSettings = localRepo.GetAllAppConfigDetails(valuePairs["TenantCode"].ToString(), valuePairs["EmployeeCode"].ToString());

                // Each key read this way must occur exactly once: SingleOrDefault throws on
                // duplicates, and a missing key yields null, whose Value then throws.
                var thumbSource = allSettings.SingleOrDefault(x => x.Key.Trim() == "ThumbSource").Value;
                // The thumbnail folder is the configured root plus a fixed subpath, e.g. root
                // "D:\Thumbs" gives "D:\Thumbs/EquipmentImages/Thumbnail/", and the fallback image
                // is default.png inside it.
                var thumbnailLocalUrl = allSettings.SingleOrDefault(x => x.Key.Trim() == "ThumbLocalUrl").Value + "/EquipmentImages/Thumbnail/";
                var webAPIBase = allSettings.SingleOrDefault(x => x.Key.Trim() == "WebAPIBase").Value;
                var defaultThumpPath = thumbnailLocalUrl + "default.png";

                //For Local
                string[] filePaths = null;
                string[] thumbnails = null;
                // The source name is trimmed and lower-cased before every comparison, so "Local"
                // or "LOCAL " also select this branch.
                if (thumbSource.Trim().ToLower() == "local")
                {
                    // The folder is listed once here and the same arrays are passed for every row,
                    // instead of reading the directory per unit.
                    filePaths = Directory.GetFiles(thumbnailLocalUrl);
                    // The names without extension stay in the same order as filePaths, so an index
                    // found in one array points at the matching full path in the other.
                    thumbnails = filePaths.Select(filename => Path.GetFileNameWithoutExtension(filename)).ToArray();
                }

                //For IDM
                string idmPath = "";
                string IDMTokenService = "";
                bool IDMEnabled = false;
                if (thumbSource.Trim().ToLower() == "idm")
                {
                    idmPath = allSettings.SingleOrDefault(x => x.Key.Trim() == "IDMService").Value;
                    IDMTokenService = allSettings.SingleOrDefault(x => x.Key.Trim() == "IDMTokenService").Value;
                    // Convert.ToBoolean accepts "true" or "false" in any case and returns false
                    // for null; any other text throws FormatException.
                    IDMEnabled = Convert.ToBoolean(allSettings.SingleOrDefault(x => x.Key.Trim() == "IDMEnabled").Value);
                }

                //For BHL
                string BHLDomainName = "";
                string BHLUsername = "";
                GeneratePassword gp = null;
                string BHLPath = "";
                string BHLPassword = "";
                if (thumbSource.Trim().ToLower() == "bhl")
                {
                    gp = new GeneratePassword();
                    BHLDomainName = allSettings.SingleOrDefault(x => x.Key.Trim() == "BHLDomainName").Value;
                    BHLUsername = allSettings.SingleOrDefault(x => x.Key.Trim() == "BHLUsername").Value;
                    // The BHL password is stored encrypted in the settings and is decrypted only
                    // when BHL is the source, then handed to getBHLShare.
                    BHLPassword = gp.Decrypt(allSettings.SingleOrDefault(x => x.Key.Trim() == "BHLPassword").Value);

                    // The company-specific kiosk id is tried first, e.g. company "C01" gives
                    // "eInspectionPlus_Search_C01".
                    var kioskId = "eInspectionPlus_Search_" + valuePairs["Company"];
                    BHLPath = localRepo.getBHLPathByComp(valuePairs["Company"], Convert.ToInt16(AppEnums.Module.Equipment).ToString(), "0", kioskId);

                    // With no company-specific path, the lookup falls back to the "ALL" company
                    // entry under the generic kiosk id.
                    if (string.IsNullOrEmpty(BHLPath))
                    {
                        kioskId = "eInspectionPlus_Search";
                        BHLPath = localRepo.getBHLPathByComp("ALL", Convert.ToInt16(AppEnums.Module.Equipment).ToString(), "0", kioskId);
                    }
                }


                tenantHelper = new TenantHelper();
                var result = new EquipmentListForSearch();
                result.EquipmentsList = new List<Model.Application.Equipment>();
                // The database connection comes from the tenant's own data, so the search runs
                // against that tenant's SQL database.
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(valuePairs["TenantCode"]), DBHelper.DatabaseType.SQL);

                // PageSize and ShowExpired are passed as the raw setting strings from
                // FetchRecordsCount and ShowExpiredUnit.
                var paramCollection = new List<DbParameter>(){
                            dbHelper.GetParameter(DBParameter.UnitNo, valuePairs["UnitNo"]),
                            dbHelper.GetParameter(DBParameter.CompanyName, valuePairs["Company"]),
                            dbHelper.GetParameter(DBParameter.PageSize, allSettings.SingleOrDefault(x => x.Key.Trim() == "FetchRecordsCount").Value),
                            dbHelper.GetParameter(DBParameter.ShowExpired, allSettings.SingleOrDefault(x => x.Key.Trim() == "ShowExpiredUnit").Value)
                        };


                using (DbDataReader dataReader = dbHelper.GetDataReader(DBProperty.FindUnitNumber, paramCollection, System.Data.CommandType.StoredProcedure))
                {

                    // A null reader or one with no rows skips all row work, leaving an empty list
                    // and TotalCount 0.
                    if (dataReader != null && dataReader.HasRows)
                    {
                        // The user and translations are loaded only when there are rows to
                        // translate.
                        usr = localRepo.GetUserByEmployeeCode(valuePairs["EmployeeCode"], valuePairs["TenantCode"]);
                        List<Localization> translations = new List<Localization>();
                        // Without a user or culture, translations stay empty and statuses keep
                        // their raw database text.
                        if (usr != null && !String.IsNullOrEmpty(usr.Culture))
                        {
                            translations = lMgr.GetLocalization(usr.Culture, valuePairs["TenantCode"]);
                        }
                        while (dataReader.Read())
                        {
                            var unitNo = dataReader["UNITNO"].ToString().Trim();
                            // For PHYSICALSTATUS and STATUS, the trimmed value is used as a
                            // resource key; a match gives its translated value, no match keeps the
                            // trimmed raw value, and an empty value becomes "". For example,
                            // STATUS "Active " looks up key "Active".
                            var equipment = new Model.Application.Equipment
                            {
                                UnitNo = unitNo,
                                SerialNo = dataReader["SERIALNO"].ToString().Trim(),
                                BarcodeNo = dataReader["BARCODENO"].ToString().Trim(),
                                PhysicalStatus = !String.IsNullOrEmpty(dataReader["PHYSICALSTATUS"].ToString().Trim()) ? (translations.Where(x => x.ResourceKey == dataReader["PHYSICALSTATUS"].ToString().Trim()).Select(x => x.ResourceValue).FirstOrDefault()) ?? dataReader["PHYSICALSTATUS"].ToString().Trim() : "",
                                Status = !String.IsNullOrEmpty(dataReader["STATUS"].ToString().Trim()) ? translations.Where(x => x.ResourceKey == dataReader["STATUS"].ToString().Trim()).Select(x => x.ResourceValue).FirstOrDefault() ?? dataReader["STATUS"].ToString().Trim() : "",
                                Manufacturer = dataReader["MANUFACTURER"].ToString().Trim(),
                                ManufacturerDesc = dataReader["MANUFACTURERDESC"].ToString().Trim(),
                                ModelCode = dataReader["MODELCODE"].ToString().Trim(),
                                ModelDesc = dataReader["MODELDESC"].ToString().Trim(),
                            };
                            // Local thumbnails are resolved per row and "none" gets an empty
                            // string; any other source only queues the number, and only "idm" and
                            // "bhl" have a later pass that fills Thumbnail.
                            if (thumbSource.Trim().ToLower() == "local")
                                equipment.Thumbnail = getThumbAPI(thumbnails, filePaths, unitNo, webAPIBase, thumbSource);
                            else if (thumbSource.Trim().ToLower() == "none")
                                equipment.Thumbnail = "";
                            else
                                unitNos.Add(unitNo);

                            // Every row is appended here, and in IDM or BHL mode every row was
                            // also queued, so unitNos[i] describes EquipmentsList[i], which the
                            // index loops below depend on.
                            result.EquipmentsList.Add(equipment);
                        }
                    }
                }

                // TotalCount counts only the rows returned by this call, so it is bounded by
                // whatever the procedure returns for the PageSize setting.
                result.TotalCount = result.EquipmentsList.Count;
                if (result.TotalCount > 0)
                {

                    if (thumbSource.Trim().ToLower() == "idm")
                    {

                        DocumentManager idm = new DocumentManager();
                        List<DownloadUrl> downloadURls = null;
                        // When IDM is turned off the service is not called, downloadURls stays
                        // null and every unit falls to the default image below.
                        if (IDMEnabled)
                        {
                            downloadURls = idm.GetThumbUrls(unitNos, IDMTokenService, idmPath, valuePairs["TenantCode"].ToString(), valuePairs["Company"].ToString());
                        }
                        if (downloadURls != null && downloadURls.Count > 0)
                        {
                            for (var i = 0; i < unitNos.Count; i++)
                            {
                                // A download entry matches only when its filename equals the unit
                                // number exactly, with ordinal, case-sensitive string comparison.
                                var downUrl = downloadURls.FirstOrDefault(h => h.filename == unitNos[i]);
                                // The default link joins WebAPIBase directly to the route text, so
                                // WebAPIBase needs its trailing slash for a valid URL.
                                if (downUrl == null)
                                    result.EquipmentsList[i].Thumbnail = webAPIBase + "api/Equipment/GetThumbnailByLink?filePath=" + defaultThumpPath;
                                else
                                    result.EquipmentsList[i].Thumbnail = downUrl.fileurl;
                            }
                        }
                        else
                        {
                            // With no URLs returned, or IDM disabled, all queued units get the
                            // default thumbnail link.
                            for (var i = 0; i < unitNos.Count; i++)
                            {
                                result.EquipmentsList[i].Thumbnail = webAPIBase + "api/Equipment/GetThumbnailByLink?filePath=" + defaultThumpPath;
                            }
                        }
                    }
                    else if (thumbSource.Trim().ToLower() == "bhl")
                    {
                        // The returned list is read by the same index as unitNos, so it must have
                        // at least one entry per queued unit, in the same order.
                        var bhlThumbnails = getBHLShare(BHLPath, valuePairs["Company"], unitNos, BHLDomainName, BHLUsername, BHLPassword, webAPIBase, defaultThumpPath, valuePairs["TenantCode"]);
                        for (var i = 0; i < unitNos.Count; i++)
                        {
                            result.EquipmentsList[i].Thumbnail = bhlThumbnails[i];
                        }

                    }
                }

                return result;

            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, keeping its original stack trace for the
                // caller.
                throw;
            }

        }

        /// <summary>
        /// Same flow as findUnitNumbers, but searches parts by valuePairs["PartNo"] with the part
        /// procedure, builds Part items with no status translation, and fills PartsList.
        /// </summary>
        public PartListForSearch findPartNumbers(Dictionary<string, string> valuePairs)
        {
            try
            {
                // Despite the name, this holds part numbers queued for IDM or BHL thumbnail
                // lookup, kept in step with PartsList.
                List<string> unitNos = new List<string>();
                LocalizationManager lMgr = new LocalizationManager();
                MstUser usr = null;
                LocalRepository localRepo = new LocalRepository(cs.SetContext(valuePairs["TenantCode"].ToString()));
                List<MstApplicationConfiguration> allSettings = localRepo.GetAllAppConfigDetails(valuePairs["TenantCode"].ToString(), valuePairs["EmployeeCode"].ToString());

                var thumbSource = allSettings.SingleOrDefault(x => x.Key.Trim() == "ThumbSource").Value;
                var thumbnailLocalUrl = allSettings.SingleOrDefault(x => x.Key.Trim() == "ThumbLocalUrl").Value + "/EquipmentImages/Thumbnail/";
                var webAPIBase = allSettings.SingleOrDefault(x => x.Key.Trim() == "WebAPIBase").Value;
                var defaultThumpPath = thumbnailLocalUrl + "default.png";

                //For Local
                string[] filePaths = null;
                string[] thumbnails = null;
                if (thumbSource.Trim().ToLower() == "local")
                {
                    filePaths = Directory.GetFiles(thumbnailLocalUrl);
                    thumbnails = filePaths.Select(filename => Path.GetFileNameWithoutExtension(filename)).ToArray();
                }

                string idmPath = "";
                string IDMTokenService = "";
                bool IDMEnabled = false;
                if (thumbSource.Trim().ToLower() == "idm")
                {
                    idmPath = allSettings.SingleOrDefault(x => x.Key.Trim() == "IDMService").Value;
                    IDMTokenService = allSettings.SingleOrDefault(x => x.Key.Trim() == "IDMTokenService").Value;
                    IDMEnabled = Convert.ToBoolean(allSettings.SingleOrDefault(x => x.Key.Trim() == "IDMEnabled").Value);
                }

                //For BHL
                string BHLDomainName = "";
                string BHLUsername = "";
                GeneratePassword gp = null;
                string BHLPath = "";
                string BHLPassword = "";
                if (thumbSource.Trim().ToLower() == "bhl")
                {
                    gp = new GeneratePassword();
                    BHLDomainName = allSettings.SingleOrDefault(x => x.Key.Trim() == "BHLDomainName").Value;
                    BHLUsername = allSettings.SingleOrDefault(x => x.Key.Trim() == "BHLUsername").Value;
                    BHLPassword = gp.Decrypt(allSettings.SingleOrDefault(x => x.Key.Trim() == "BHLPassword").Value);

                    var kioskId = "eInspectionPlus_Search_" + valuePairs["Company"];
                    // Parts resolve their BHL path under the Equipment module id as well, with the
                    // same company-then-"ALL" fallback.
                    BHLPath = localRepo.getBHLPathByComp(valuePairs["Company"], Convert.ToInt16(AppEnums.Module.Equipment).ToString(), "0", kioskId);

                    if (string.IsNullOrEmpty(BHLPath))
                    {
                        kioskId = "eInspectionPlus_Search";
                        BHLPath = localRepo.getBHLPathByComp("ALL", Convert.ToInt16(AppEnums.Module.Equipment).ToString(), "0", kioskId);
                    }
                }


                tenantHelper = new TenantHelper();
                var result = new PartListForSearch();
                result.PartsList = new List<Part>();
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(valuePairs["TenantCode"]), DBHelper.DatabaseType.SQL);

                var paramCollection = new List<DbParameter>(){
                            dbHelper.GetParameter(DBParameter.PartNo, valuePairs["PartNo"]),
                            dbHelper.GetParameter(DBParameter.CompanyName, valuePairs["Company"]),
                            dbHelper.GetParameter(DBParameter.PageSize, allSettings.SingleOrDefault(x => x.Key.Trim() == "FetchRecordsCount").Value),
                            dbHelper.GetParameter(DBParameter.ShowExpired, allSettings.SingleOrDefault(x => x.Key.Trim() == "ShowExpiredUnit").Value)
                        };


                using (DbDataReader dataReader = dbHelper.GetDataReader(DBProperty.FindPartNumber, paramCollection, System.Data.CommandType.StoredProcedure))
                {

                    if (dataReader != null && dataReader.HasRows)
                    {
                        usr = localRepo.GetUserByEmployeeCode(valuePairs["EmployeeCode"], valuePairs["TenantCode"]);
                        List<Localization> translations = new List<Localization>();
                        if (usr != null && !String.IsNullOrEmpty(usr.Culture))
                        {
                            translations = lMgr.GetLocalization(usr.Culture, valuePairs["TenantCode"]);
                        }
                        while (dataReader.Read())
                        {
                            // The trimmed Part column is the key used both for local thumbnail
                            // matching and for the IDM or BHL lookups.
                            var partNo = dataReader["Part"].ToString().Trim();
                            var part = new Part
                            {
                                Item = dataReader["Item"].ToString(),
                                PartNo = dataReader["Part"].ToString().Trim(),
                                Suffix = dataReader["Suffix"].ToString().Trim(),
                            };
                            // As with units, local and none are settled here, while every other
                            // source queues the part number for the pass after reading.
                            if (thumbSource.Trim().ToLower() == "local")
                                part.Thumbnail = getThumbAPI(thumbnails, filePaths, partNo, webAPIBase, thumbSource);
                            else if (thumbSource.Trim().ToLower() == "none")
                                part.Thumbnail = "";
                            else
                                unitNos.Add(partNo);

                            result.PartsList.Add(part);
                        }
                    }
                }

                // TotalCount is the number of parts read; zero skips the thumbnail pass entirely.
                result.TotalCount = result.PartsList.Count;
                if (result.TotalCount > 0)
                {
                    if (thumbSource.Trim().ToLower() == "idm")
                    {
                        List<DownloadUrl> downloadURls = null;
                        if (IDMEnabled)
                        {
                            downloadURls = new DocumentManager().GetThumbUrls(unitNos, IDMTokenService, idmPath, valuePairs["TenantCode"].ToString(), valuePairs["Company"].ToString());
                        }
                        for (var i = 0; i < unitNos.Count; i++)
                        {
                            // The null-conditional covers IDM being disabled: a null list gives a
                            // null match, so every part gets the default link without a separate
                            // branch.
                            var downUrl = downloadURls?.FirstOrDefault(h => h.filename == unitNos[i]);
                            result.PartsList[i].Thumbnail = downUrl == null ? webAPIBase + "api/Equipment/GetThumbnailByLink?filePath=" + defaultThumpPath : downUrl.fileurl;
                        }
                    }
                    else if (thumbSource.Trim().ToLower() == "bhl")
                    {
                        // getBHLShare receives the queued part numbers and its result is indexed
                        // in step with PartsList.
                        var bhlThumbnails = getBHLShare(BHLPath, valuePairs["Company"], unitNos, BHLDomainName, BHLUsername, BHLPassword, webAPIBase, defaultThumpPath, valuePairs["TenantCode"]);
                        for (var i = 0; i < unitNos.Count; i++)
                        {
                            result.PartsList[i].Thumbnail = bhlThumbnails[i];
                        }
                    }
                }

                return result;

            }
            catch (Exception)
            {
                // Rethrows unchanged so the caller sees the original exception and stack trace.
                throw;
            }

        }
    }
}
