/*
 * Searches equipment by serial number for one tenant and company, and attaches a thumbnail
 * reference to each match. The tenant's configuration rows decide the page size, whether expired
 * units are shown, and where thumbnails come from: a local folder, the IDM document service, a BHL
 * share, or nowhere. Rows from the FindSerialNumber stored procedure become Equipment objects, and
 * their status texts are translated into the requesting user's culture. For IDM and BHL, unit
 * numbers are collected during the read and thumbnails are resolved in one batch afterwards. The
 * batch results are matched back to the list by position.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Data.IMS;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.DocumentManagement;
using eInspectionPlus.Equipment;
using eInspectionPlus.Master.Logics.Rentals.Utilizations;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Filter;
using eInspectionPlus.Model.IDM;
using eInspectionPlus.Model.IMSServices;
using eInspectionPlus.Model.Response;
using eInspectionPlus.Notification.WebAPIHelper;
using eInspectionPlus.Rental;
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
        /// Reassigned with a new instance on every findSerialNumbers call, so nothing is carried
        /// over between searches.
        /// </summary>
        private TenantHelper tenantHelper;
        /// <summary>
        /// valuePairs must contain TenantCode, EmployeeCode, Company and SerialNo, or the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        public EquipmentListForSearch findSerialNumbers(Dictionary<string, string> valuePairs)
        {
            try
            {
                #region "Local Variables"
                // Collects unit numbers only for sources resolved after the read, in the same
                // order as EquipmentsList, so unitNos[i] belongs to EquipmentsList[i].
                List<string> unitNos;
                LocalizationManager localizationMgr = new LocalizationManager();
                LocalRepository objPr = new LocalRepository(cs.SetContext(valuePairs["TenantCode"].ToString()));
                MstUser mstUser = null;
                List<MstApplicationConfiguration> myAppConfigDetailList;
                string thumbSource;
                // Each key read below with SingleOrDefault(...).Value must appear exactly once in
                // this list. A missing key ends in NullReferenceException and a duplicate in
                // InvalidOperationException.
                myAppConfigDetailList = objPr.GetAllAppConfigDetails(valuePairs["TenantCode"].ToString(), valuePairs["EmployeeCode"].ToString());
                thumbSource = myAppConfigDetailList.SingleOrDefault(itm => itm.Key == "ThumbSource").Value;
                string localURL = myAppConfigDetailList.SingleOrDefault(itm => itm.Key == "ThumbLocalUrl").Value + "/EquipmentImages/Thumbnail/";
                string localThumbDefaultPath = myAppConfigDetailList.SingleOrDefault(itm => itm.Key == "WebAPIBase").Value;
                string localDefaultImage = localURL + "default.png";
                unitNos = new List<string>();
                string[] localFilePaths = null;
                string[] localFileName = null;
                // For the local source the thumbnail folder is listed once, up front.
                // localFileName holds the names without extension in the same order as
                // localFilePaths, so a unit number can be matched to its full path by index.
                if (thumbSource.Trim().ToLower() == "local")
                {
                    localFilePaths = Directory.GetFiles(localURL);
                    localFileName = localFilePaths.Select(s => Path.GetFileNameWithoutExtension(s)).ToArray();
                }
                string idmServiceUrl = "";
                string idmTokenServiceUrl = "";
                bool idmEnabled = false;
                // IDM settings are read only when IDM is the source. IDMEnabled must parse as a
                // boolean ("true"/"false") or Convert.ToBoolean throws FormatException.
                if (thumbSource.Trim().ToLower() == "idm")
                {
                    idmServiceUrl = myAppConfigDetailList.SingleOrDefault(itm => itm.Key == "IDMService").Value;
                    idmTokenServiceUrl = myAppConfigDetailList.SingleOrDefault(itm => itm.Key == "IDMTokenService").Value;
                    idmEnabled = Convert.ToBoolean(myAppConfigDetailList.SingleOrDefault(itm => itm.Key == "IDMEnabled").Value);
                }
                string BHLDomain = "";
                string BHLUsername = "";
                string BHLPassword = "";
                string BHLEquipmentPath = "";
                // The stored BHL password is decrypted before use.
                if (thumbSource.Trim().ToLower() == "bhl")
                {
                    GeneratePassword _gp = new GeneratePassword();
                    BHLDomain = myAppConfigDetailList.SingleOrDefault(itm => itm.Key == "BHLDomainName").Value;
                    BHLUsername = myAppConfigDetailList.SingleOrDefault(itm => itm.Key == "BHLUsername").Value;
                    BHLPassword = _gp.Decrypt(myAppConfigDetailList.SingleOrDefault(itm => itm.Key == "BHLPassword").Value);
                    // The share path is first looked up under a company-specific kiosk ID. If none
                    // is found, it falls back to the generic kiosk ID under "ALL".
                    string kioskID = "eInspectionPlus_Search_" + valuePairs["Company"];
                    BHLEquipmentPath = objPr.getBHLPathByComp(valuePairs["Company"], Convert.ToInt16(AppEnums.Module.MasterEquipment).ToString(), "0", kioskID);
                    if (string.IsNullOrEmpty(BHLEquipmentPath))
                    {
                        kioskID = "eInspectionPlus_Search";
                        BHLEquipmentPath = objPr.getBHLPathByComp("ALL", Convert.ToInt16(AppEnums.Module.MasterEquipment).ToString(), "0", kioskID);
                    }
                }
                #endregion
                tenantHelper = new TenantHelper();
                // create instance
                EquipmentListForSearch obj = new EquipmentListForSearch();
                obj.EquipmentsList = new List<eInspectionPlus.Model.Application.Equipment>();
                // SP call
                DBHelper helper = new DBHelper(tenantHelper.GetTenantData(valuePairs["TenantCode"]));
                // PageSize and ShowExpired come from the FetchRecordsCount and ShowExpiredUnit
                // configuration values, not from the caller.
                List<DbParameter> parameters = new List<DbParameter>
                    {
                    helper.GetParameter(DBParameter.SerialNo, valuePairs["SerialNo"]),
                    helper.GetParameter(DBParameter.CompanyName, valuePairs["Company"]),
                     // For search query done by the user
                    helper.GetParameter(DBParameter.PageSize, myAppConfigDetailList.SingleOrDefault(itm => itm.Key == "FetchRecordsCount").Value),
                    helper.GetParameter(DBParameter.ShowExpired, myAppConfigDetailList.SingleOrDefault(itm => itm.Key == "ShowExpiredUnit").Value),
                    };
                // Get the equipment and set the objects
                using (DbDataReader reader = helper.GetDataReader(DBProperty.FindSerialNumber,
                   parameters, CommandType.StoredProcedure))
                {
                    // The user and the localization table are loaded only when the search returned
                    // rows. This avoids both lookups for an empty result.
                    if (reader != null && reader.HasRows)
                    {
                        mstUser = objPr.GetUserByEmployeeCode(valuePairs["EmployeeCode"], valuePairs["TenantCode"]);
                        List<Localization> localization = new List<Localization>();
                        // Without a user or a culture the localization list stays empty, so every
                        // status below keeps its raw database text.
                        if (mstUser != null && !string.IsNullOrEmpty(mstUser.Culture))
                            localization = localizationMgr.GetLocalization(mstUser.Culture, valuePairs["TenantCode"]);
                        while (reader.Read())
                        {
                            // Each status text is used as a resource key. For example, a STATUS of
                            // "RENTED" becomes the first matching ResourceValue, or stays "RENTED"
                            // when no key matches. An empty or whitespace value becomes "".
                            var unitNo = reader["UNITNO"].ToString().Trim();
                            // set equipment
                            eInspectionPlus.Model.Application.Equipment equipment = new eInspectionPlus.Model.Application.Equipment()
                            {
                                UnitNo = reader["UNITNO"].ToString().Trim(),
                                SerialNo = reader["SERIALNO"].ToString().Trim(),
                                BarcodeNo = reader["BARCODENO"].ToString().Trim(),
                                PhysicalStatus = !string.IsNullOrEmpty(reader["PHYSICALSTATUS"].ToString().Trim())
                                    ? (localization.Where(c => c.ResourceKey == reader["PHYSICALSTATUS"].ToString().Trim()).Select(x => x.ResourceValue).FirstOrDefault())
                                    ?? reader["PHYSICALSTATUS"].ToString().Trim()
                                    : "",
                                Status = !string.IsNullOrEmpty(reader["STATUS"].ToString().Trim())
                                    ? (localization.Where(c => c.ResourceKey == reader["STATUS"].ToString().Trim()).Select(x => x.ResourceValue).FirstOrDefault())
                                    ?? reader["STATUS"].ToString().Trim()
                                    : "",
                                Manufacturer = reader["MANUFACTURER"].ToString().Trim(),
                                ManufacturerDesc = reader["MANUFACTURERDESC"].ToString().Trim(),
                                ModelCode = reader["MODELCODE"].ToString().Trim(),
                                ModelDesc = reader["MODELDESC"].ToString().Trim(),
                            };
                            // function to get thumbnail path
                            if (thumbSource.Trim().ToLower() == "local")
                            {
                                // The local source is resolved per row against the folder listing
                                // built earlier.
                                equipment.Thumbnail = getThumbAPI(localFileName, localFilePaths, unitNo, localThumbDefaultPath, thumbSource);
                            }
                            else if (thumbSource.Trim().ToLower() == "none")
                            {
                                // With the "none" source, thumbnails are deliberately left blank.
                                equipment.Thumbnail = "";
                            }
                            else
                            {
                                // Any other source value defers the thumbnail to the batch step
                                // after the loop. A value other than "idm" or "bhl" is collected
                                // here but never given a thumbnail.
                                unitNos.Add(unitNo);
                            }

                            obj.EquipmentsList.Add(equipment);
                        }
                    }
                }
                // total count of equipment
                obj.TotalCount = obj.EquipmentsList.Count;
                // TotalCount is the number of rows read here, so batch resolution runs only when
                // at least one unit was found.
                if (obj.TotalCount > 0)
                {
                    if (thumbSource.Trim().ToLower() == "idm")
                    {
                        // call IDM API
                        DocumentManager documentManager = new DocumentManager();
                        List<DownloadUrl> getThumbURL = null;
                        // When IDM is configured but IDMEnabled is false, no service call is made,
                        // and getThumbURL stays null. Every unit then gets the default image
                        // below.
                        if (idmEnabled == true)
                        {
                            getThumbURL = documentManager.GetThumbUrls(unitNos, idmTokenServiceUrl, idmServiceUrl, valuePairs["TenantCode"].ToString(), valuePairs["Company"].ToString());
                        }
                        // set thumbnails
                        if (getThumbURL != null && getThumbURL.Count > 0)
                        {
                            // Iterating unitNos writes to the matching EquipmentsList positions.
                            // This is valid because, for the IDM source, every row added exactly
                            // one unit number.
                            for (int i = 0; i < unitNos.Count; i++)
                            {
                                // The URL is matched by file name equal to the unit number. If
                                // several match, the first is taken.
                                DownloadUrl thumb = getThumbURL.FirstOrDefault(x => x.filename == unitNos[i]);
                                if (thumb == null)
                                {
                                    // A unit missing from the IDM reply gets the Web API
                                    // default-thumbnail link. WebAPIBase, the endpoint path and
                                    // the default.png URL are joined without adding a separator.
                                    obj.EquipmentsList[i].Thumbnail = localThumbDefaultPath + "api/Equipment/GetThumbnailByLink?filePath=" + localDefaultImage;
                                }
                                else
                                {
                                    obj.EquipmentsList[i].Thumbnail = thumb.fileurl;
                                }
                            }
                        }
                        else
                        {
                            // set default image
                            for (int z = 0; z < unitNos.Count; z++)
                            {
                                obj.EquipmentsList[z].Thumbnail = localThumbDefaultPath + "api/Equipment/GetThumbnailByLink?filePath=" + localDefaultImage;
                            }
                        }
                    }
                    else if (thumbSource.Trim().ToLower() == "bhl")
                    {
                        // getBHLShare receives the unit numbers in list order. Its result is read
                        // by the same index, so it must return at least one entry per unit number.
                        List<string> getEquFileName = getBHLShare(BHLEquipmentPath, valuePairs["Company"], unitNos, BHLDomain, BHLUsername, BHLPassword, localThumbDefaultPath, localDefaultImage, valuePairs["TenantCode"]);
                        for (int i = 0; i < unitNos.Count; i++)
                        {
                            obj.EquipmentsList[i].Thumbnail = getEquFileName[i];
                        }
                    }
                }

                // return values
                return obj;
            }
            catch (Exception)
            {
                // The bare rethrow passes any failure (configuration, file system, database or
                // service) to the caller with its original stack trace. Nothing is logged or
                // converted here.
                throw;
            }
        }
    }
}
