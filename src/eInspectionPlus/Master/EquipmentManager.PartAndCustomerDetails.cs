/*
 * Reads equipment records for a tenant through SQL Server stored procedures and maps them into
 * list models. One lookup is by part number and company; the other is a paged lookup by customer
 * that also attaches a thumbnail link to each unit. Both methods resolve the connection string
 * from the TenantCode entry, bind parameters from the string dictionary and read rows one by one.
 * The customer lookup first reads application configuration to pick the thumbnail source. It fills
 * thumbnails during the read for the local and none sources; for IDM and BHL it collects unit
 * numbers and fills thumbnails in a second pass, matched to rows by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Model;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using System.Net.Http;
using eInspectionPlus.Model.Common;
using System.IO.Compression;
using System.IO;
using eInspectionPlus.Model.Application;
using System.Data.Common;
using eInspectionPlus.Common;
using eInspectionPlus.DocumentManagement;

namespace eInspectionPlus.Master
{
    public partial class EquipmentManager
    {
        /// <summary>
        /// Shared by every call on this instance; getEquipmentByCustomer uses it to build the
        /// tenant's local repository context from TenantCode.
        /// </summary>
        ConnectionSetting cs = new ConnectionSetting();

       /// <summary>
       /// Expects the TenantCode, PartNo and Company keys in valuePairs; a missing key makes the
       /// dictionary indexer throw KeyNotFoundException.
       /// </summary>
       public PartDetailList getPartDetailsByPart(Dictionary<string, string> valuePairs)
        {
            try
            {
                // tenantHelper is replaced on each call, so concurrent calls on one instance share
                // this field.
                tenantHelper = new TenantHelper();

                PartDetailList partDetailList = new PartDetailList();
                partDetailList.PartDetailedList = new List<PartDetails>();

                var connectionString = tenantHelper.GetTenantData(valuePairs["TenantCode"]);
                DBHelper databaseAccess = new DBHelper(connectionString, DBHelper.DatabaseType.SQLServer);
                List<DbParameter> parameters = new List<DbParameter>();
                parameters.Add(databaseAccess.GetParameter(DBParameter.PartNo, valuePairs["PartNo"]));
                parameters.Add(databaseAccess.GetParameter(DBParameter.CompanyName, valuePairs["Company"]));

                // The reader is disposed by the using block, so all rows must be copied into
                // models before the block ends.
                using (var dataReader = databaseAccess.GetDataReader(DBProperty.GetEquipmentByPartNumber, parameters, CommandType.StoredProcedure))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {

                        while (dataReader.Read())
                        {

                            // Item is the only column not trimmed. The rental-contract and
                            // line-status fields have no source in this procedure, so they are set
                            // to empty strings rather than left null.
                            PartDetails partdetail = new PartDetails()
                            {

                                Item = dataReader["Item"].ToString(),
                                PartNo = dataReader["Part"].ToString().Trim(),
                                PartDesc = dataReader["Description"].ToString().Trim(),
                                Suffix = dataReader["Suffix"].ToString().Trim(),
                                Source = dataReader["Source"].ToString().Trim(),
                                Manufacturer = dataReader["Manufacturer"].ToString().Trim(),
                                ManufacturerDesc = dataReader["ManufacturerDesc"].ToString().Trim(),
                                PartGroup = dataReader["PartGroup"].ToString().Trim(),
                                PartGroupDesc = dataReader["PartGroupDesc"].ToString().Trim(),
                                PartType = dataReader["PartType"].ToString().Trim(),
                                RCCustomer = "",
                                RCStatus = "",
                                RentalNo = "",
                                LineStatus = ""

                            };
                            partDetailList.PartDetailedList.Add(partdetail);
                        }
                        // TotalCount is set only when rows came back; with no rows the list is
                        // empty and TotalCount keeps its default.
                        partDetailList.TotalCount = partDetailList.PartDetailedList.Count;
                    }
                }
                return partDetailList;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Expects the TenantCode, EmployeeCode, Company, CustomerNo, PageNo and Prefix keys in
        /// valuePairs. It also expects the ThumbSource, ThumbLocalUrl, WebAPIBase,
        /// FetchRecordsCount and ShowExpiredUnit configuration keys, plus the source-specific keys
        /// below.
        /// </summary>
        public EquipmentDetailList getEquipmentByCustomer(Dictionary<string, string> valuePairs)
        {
            try
            {
                // Collects unit numbers, in row order, for the sources whose thumbnails are
                // resolved after the reader closes.
                List<string> unitNos = new List<string>();
                LocalizationManager localMgr = new LocalizationManager();
                MstUser user = null;
                LocalRepository objLocal = new LocalRepository(cs.SetContext(valuePairs["TenantCode"].ToString()));

                List<MstApplicationConfiguration> mstApplicationConfigurations = objLocal.GetAllAppConfigDetails(valuePairs["TenantCode"].ToString(), valuePairs["EmployeeCode"].ToString());
                // Each configuration key must occur at most once, or SingleOrDefault throws
                // InvalidOperationException; a missing key gives null, and reading .Value then
                // throws NullReferenceException.
                var thumbSource = mstApplicationConfigurations.SingleOrDefault(m => m.Key == "ThumbSource").Value;
                var localimagepath = mstApplicationConfigurations.SingleOrDefault(m => m.Key == "ThumbLocalUrl").Value;
                var imageLink = mstApplicationConfigurations.SingleOrDefault(m => m.Key == "WebAPIBase").Value;
                // For example, a ThumbLocalUrl of "C:/img" gives the folder
                // "C:/img/EquipmentImages/Thumbnail/" and the default image
                // "C:/img/EquipmentImages/Thumbnail/default.png".
                var thumbnailFolder = localimagepath + "/EquipmentImages/Thumbnail/";
                var DefaultImage = thumbnailFolder + "default.png";
            

                string[] files = null;
                string[] unitnoimages = null;

                // Comparisons trim and lower-case the setting, so " Local " and "LOCAL" both
                // select the local source.
                if (thumbSource.Trim().ToLower() == "local")
                {
                    files = System.IO.Directory.GetFiles(thumbnailFolder);
                    // Keeps each file name up to its first dot, so "U100.png" and "U100.small.png"
                    // both yield "U100". The array stays index-aligned with files.
                    unitnoimages = files.Select(m => Path.GetFileName(m).Split('.')[0]).ToArray();
                }

                string idmApiURL = "";
                string idmTokenServiceUrl = "";
                bool enableIDM = false;

                if (thumbSource.Trim().ToLower() == "idm")
                {
                    idmApiURL = mstApplicationConfigurations.SingleOrDefault(m => m.Key == "IDMService").Value;
                    idmTokenServiceUrl = mstApplicationConfigurations.SingleOrDefault(m => m.Key == "IDMTokenService").Value;
                    // IDMEnabled must parse as a boolean string such as "True" or "false";
                    // otherwise Convert.ToBoolean throws FormatException.
                    enableIDM = Convert.ToBoolean(mstApplicationConfigurations.SingleOrDefault(m => m.Key == "IDMEnabled").Value);
                }

                var bhlDomain = "";
                var bhlUsername = "";
                var bhlPassword = "";
                var BHLPath = "";
                


                if (thumbSource.Trim().ToLower() == "bhl")
                {
                    GeneratePassword decrypt = new GeneratePassword();

                    bhlDomain = mstApplicationConfigurations.SingleOrDefault(m => m.Key == "BHLDomainName").Value;
                    bhlUsername = mstApplicationConfigurations.SingleOrDefault(m => m.Key == "BHLUsername").Value;
                    // The stored BHLPassword value is passed through GeneratePassword.Decrypt
                    // before use.
                    bhlPassword = decrypt.Decrypt(mstApplicationConfigurations.SingleOrDefault(m => m.Key == "BHLPassword").Value);
                    var kioskId = "eInspectionPlus_Search_" + valuePairs["Company"];
                    // Looks up a company-specific path first, using a kiosk id built from the
                    // company, for example "eInspectionPlus_Search_ACME" for company ACME.
                    BHLPath = objLocal.getBHLPathByComp(valuePairs["Company"], Convert.ToInt16(AppEnums.Module.Search).ToString(), "0", kioskId);
                    // When no company-specific path exists, it falls back to the path registered
                    // for "ALL" under the generic kiosk id.
                    if(string.IsNullOrEmpty(BHLPath))
                    {
                        kioskId = "eInspectionPlus_Search";
                        BHLPath = objLocal.getBHLPathByComp("ALL", Convert.ToInt16(AppEnums.Module.Search).ToString(), "0", kioskId);
                    }
                }


                // A null or empty PageNo becomes page 0. Convert.ToInt16 throws for non-numeric
                // text or values outside -32768 to 32767, and the same holds for
                // FetchRecordsCount.
                int pageNo = Convert.ToInt16(valuePairs["PageNo"] == null || valuePairs["PageNo"] == "" ? "0" : valuePairs["PageNo"]);
                int pageSize = Convert.ToInt16(mstApplicationConfigurations.SingleOrDefault(m => m.Key == "FetchRecordsCount").Value);
                var prefix = valuePairs["Prefix"].ToString();
                tenantHelper = new TenantHelper();

                EquipmentDetailList equipmentDetailList = new EquipmentDetailList();
                equipmentDetailList.EquipmentDetailedList = new List<EquipmentDetails>();

                var connectionString = tenantHelper.GetTenantData(valuePairs["TenantCode"]);
                DBHelper databaseAccess = new DBHelper(connectionString, DBHelper.DatabaseType.SQLServer);
                List<DbParameter> parameters = new List<DbParameter>();
                parameters.Add(databaseAccess.GetParameter(DBParameter.CustomerCode, valuePairs["CustomerNo"]));
                parameters.Add(databaseAccess.GetParameter(DBParameter.CompanyName, valuePairs["Company"]));
                parameters.Add(databaseAccess.GetParameter(DBParameter.PageSize, pageSize));
                parameters.Add(databaseAccess.GetParameter(DBParameter.PageNo, pageNo));
                parameters.Add(databaseAccess.GetParameter(DBParameter.SearchCriteria, prefix));
                parameters.Add(databaseAccess.GetParameter(DBParameter.ShowExpired, mstApplicationConfigurations.SingleOrDefault(m => m.Key == "ShowExpiredUnit").Value));
                using (var dataReader = databaseAccess.GetDataReader(DBProperty.GetEquipmentByCustomerNumber, parameters, CommandType.StoredProcedure))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {
                        // The user and localizations are loaded only when rows exist, so an empty
                        // result costs no lookup.
                        user = objLocal.GetUserByEmployeeCode(valuePairs["EmployeeCode"], valuePairs["TenantCode"]);
                        List<Localization> localizations = new List<Localization>();
                        if (user != null && !String.IsNullOrEmpty(user.Culture))
                            localizations = localMgr.GetLocalization(user.Culture, valuePairs["TenantCode"]);

                        while (dataReader.Read())
                        {
                            string unitno = dataReader["UNITNO"].ToString().Trim();
                            EquipmentDetails equipmentdetail = new EquipmentDetails()
                            {
                                UnitNo = unitno,
                                Manufacturer = dataReader["MANUFACTURER"].ToString().Trim(),
                                SerialNo = dataReader["SERIALNO"].ToString().Trim(),
                                BarcodeNo = dataReader["BARCODENO"].ToString().Trim(),
                                EquipmentType = dataReader["EQUIPMENTTYPE"].ToString().Trim(),
                                ModelCode = dataReader["MODELCODE"].ToString().Trim(),
                                ModelDesc = dataReader["MODELDESC"].ToString().Trim(),
                                ProductCategory = dataReader["PRODUCTCATEGORY"].ToString().Trim(),
                                ProductCategoryDesc = dataReader["PRODUCTCATEGORYDESC"].ToString().Trim(),
                                ManufacturerDesc = dataReader["MANUFACTURERDESC"].ToString().Trim(),
                                PhysicalStatus = !string.IsNullOrEmpty(dataReader["PHYSICALSTATUS"].ToString().Trim()) ? localizations.Where(l => l.ResourceKey == dataReader["PHYSICALSTATUS"].ToString().Trim()).Select(l => l.ResourceValue).FirstOrDefault() ?? dataReader["PHYSICALSTATUS"].ToString().Trim() : "",
                                Status = !string.IsNullOrEmpty(dataReader["STATUS"].ToString().Trim()) ? localizations.Where(l => l.ResourceKey == dataReader["STATUS"].ToString().Trim()).Select(l => l.ResourceValue).FirstOrDefault() ?? dataReader["STATUS"].ToString().Trim() : "",
                                ParentUnit = dataReader["PARENTUNIT"].ToString().Trim(),
                                IsTradeUnit = dataReader["ISTRADEUNIT"].ToString().Trim(),
                                OldUnitNo = dataReader["OLDUNITNO"].ToString().Trim(),
                                RCCustomer = dataReader["RCCUSTOMER"].ToString().Trim(),
                                RentalNo = dataReader["RENTALNO"].ToString().Trim(),
                                RCStatus = dataReader["RCSTATUS"].ToString().Trim(),
                                LineStatus=dataReader["LINESTATUS"].ToString().Trim()                                       
                            };
                            // For the idm and bhl sources every row takes the final branch, so
                            // unitNos stays index-aligned with EquipmentDetailedList; the second
                            // pass below depends on that.
                            if (thumbSource.Trim().ToLower() == "local")
                            {
                                equipmentdetail.Thumbnail = getThumbAPI(unitnoimages, files, unitno, imageLink, thumbSource);
                            }
                            else if(thumbSource.Trim().ToLower() == "none")
                            {
                                equipmentdetail.Thumbnail = "";
                            }
                            else
                            {
                                unitNos.Add(unitno);
                            }
                            equipmentDetailList.EquipmentDetailedList.Add(equipmentdetail);                       
                            // Every row carries the procedure's total, so it is overwritten on
                            // each row and the last row's value stands.
                            equipmentDetailList.TotalCount = Convert.ToInt32(dataReader["TOTALCOUNT"].ToString().Trim());
                        }

                        // PageNo and PageSize are set only when rows were returned.
                        equipmentDetailList.PageNo = pageNo;
                        equipmentDetailList.PageSize = pageSize;
                    }
                }

                // The IDM pass runs only after the reader is closed and only when at least one
                // unit was collected.
                if (thumbSource.Trim().ToLower() == "idm" && unitNos.Count>0)
                {
                    DocumentManager documentManager = new DocumentManager();
                    var getDownloadUrl = new List<Model.IDM.DownloadUrl>(); 
                    // When IDM is disabled, getDownloadUrl stays empty, so every unit falls
                    // through to the default image link below.
                    if (enableIDM)
                    {
                        getDownloadUrl =  documentManager.GetThumbUrls(unitNos,idmTokenServiceUrl,idmApiURL, valuePairs["TenantCode"].ToString(), valuePairs["Company"].ToString());
                    }
                    if(getDownloadUrl!=null && getDownloadUrl.Count > 0)
                    {
                        for (int i = 0; i < unitNos.Count; i++)
                        {
                            // A unit matches the first download entry whose filename equals its
                            // unit number; an unmatched unit gets the default image served through
                            // the API base URL.
                            var fileurl = getDownloadUrl.FirstOrDefault(f => f.filename == unitNos[i]);
                            if (fileurl == null)
                            {
                                equipmentDetailList.EquipmentDetailedList[i].Thumbnail = imageLink + "api/Equipment/GetThumbnailByLink?filePath=" + DefaultImage;
                            }
                            else
                            {
                                equipmentDetailList.EquipmentDetailedList[i].Thumbnail = fileurl.fileurl;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < unitNos.Count; i++)
                        {
                            equipmentDetailList.EquipmentDetailedList[i].Thumbnail = imageLink + "api/Equipment/GetThumbnailByLink?filePath=" + DefaultImage;
                        }
                    }
                    
                }

                else if (thumbSource.Trim().ToLower() == "bhl" && unitNos.Count > 0)
                {

                    // The returned list is indexed by position, so it must hold at least one URL
                    // per collected unit, in the same order as unitNos; a shorter list makes the
                    // loop throw ArgumentOutOfRangeException.
                    List<string> urlList = getBHLShare(BHLPath, valuePairs["Company"], unitNos, bhlDomain, bhlUsername, bhlPassword, imageLink, DefaultImage, valuePairs["TenantCode"]);
                    for (int i = 0; i < unitNos.Count; i++)
                    {
                        equipmentDetailList.EquipmentDetailedList[i].Thumbnail = urlList[i];
                    }

                }


                



                // Sources other than local, none, idm and bhl leave Thumbnail unset on every row.
                return equipmentDetailList;
            }
            catch (Exception)
            {
                // Rethrowing with a bare throw keeps the original stack trace for the caller.
                throw;
            }
        }
    }
}
