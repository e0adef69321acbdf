/*
 * Runs paged equipment and customer searches through stored procedures, attaches a thumbnail link
 * to each row, and serves the files those links point at. Each search first reads the tenant's
 * application configuration, whose ThumbSource value chooses where thumbnails come from: a local
 * folder, an IDM service, a BHL share, or none. Local thumbnails are resolved row by row with
 * getThumbAPI. IDM and BHL thumbnails are resolved after the reader closes, in one batch keyed by
 * the collected unit numbers, with getBHLShare building the BHL links. Every link targets the
 * api/Equipment/GetThumbnailByLink route, which GetThumbnailByLink answers after checking the
 * requested path against configured roots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Common;
using eInspectionPlus.DocumentManagement;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Data.Local.Models;
using System.IO;
using eInspectionPlus.Model.IDM;
using System.Data.Common;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.Mvc;

namespace eInspectionPlus.Master
{
    public partial class EquipmentManager
    {
        /// <summary>
        /// Searches one page of equipment by unit number and company, localizes the status values
        /// to the user's culture, and fills Thumbnail according to ThumbSource. valuePairs must
        /// hold TenantCode, EmployeeCode, Company, UnitNo and PageIndex, or the indexer throws
        /// KeyNotFoundException. A configuration key that is absent makes SingleOrDefault return
        /// null, and reading .Value then throws NullReferenceException.
        /// </summary>
        public EquipmentListForSearch findUnitNumbersNew(Dictionary<string, string> valuePairs)
        {
            try
            {
                // Holds the unit numbers whose thumbnails are resolved in a batch after reading;
                // it is filled only when ThumbSource is neither local nor none.
                List<string> unitNos;
                LocalizationManager localizationObj = new LocalizationManager();
                MstUser aspUser = null;

                LocalRepository objLocalRepository = new LocalRepository(cs.SetContext(valuePairs["TenantCode"].ToString()));
                List<MstApplicationConfiguration> appConfigdata = objLocalRepository.GetAllAppConfigDetails(valuePairs["TenantCode"].ToString(), valuePairs["EmployeeCode"].ToString());
                string thumbSrc = appConfigdata.SingleOrDefault(x => x.Key.Trim() == "ThumbSource").Value;
                // The folder path ends with a slash so that default.png can be appended directly,
                // and defaultFile becomes the fallback for IDM and BHL rows that find no image.
                string localFolderPath = appConfigdata.SingleOrDefault(x => x.Key.Trim() == "ThumbLocalUrl").Value + "/EquipmentImages/Thumbnail/";
                string WebAPIBase = appConfigdata.SingleOrDefault(x => x.Key.Trim() == "WebAPIBase").Value;
                string defaultFile = localFolderPath + "default.png";

                unitNos = new List<string>();
                string[] files = null;
                string[] fileWOext = null;

                // The folder is listed once per call rather than once per row. files and fileWOext
                // share indexes, so a name found at index k of fileWOext maps to files[k]. A
                // missing folder makes Directory.GetFiles throw DirectoryNotFoundException.
                if (thumbSrc.Trim().ToLower() == "local")
                {
                    files = Directory.GetFiles(localFolderPath);
                    fileWOext = files.Select(filename => Path.GetFileNameWithoutExtension(filename)).ToArray();
                }


                string idmServiceUrl = "";
                string idmTokenServiceUrl = "";
                bool idmEnabled = false;
                // IDM settings are read only for the idm source; IDMEnabled must parse as true or
                // false, otherwise Convert.ToBoolean throws FormatException.
                if (thumbSrc.Trim().ToLower() == "idm")
                {
                    idmServiceUrl = appConfigdata.SingleOrDefault(x => x.Key.Trim() == "IDMService").Value;
                    idmTokenServiceUrl = appConfigdata.SingleOrDefault(x => x.Key.Trim() == "IDMTokenService").Value;
                    idmEnabled = Convert.ToBoolean(appConfigdata.SingleOrDefault(x => x.Key.Trim() == "IDMEnabled").Value);
                }

                string BHLDomain = "";
                string BHLUser = "";
                string BHLPass = "";
                string BHLPath = "";

                // BHL credentials are read here; the password is stored encrypted and is decrypted
                // before use.
                if (thumbSrc.Trim().ToLower() == "bhl")
                {
                    GeneratePassword objGeneratePassword = new GeneratePassword();
                    BHLDomain = appConfigdata.SingleOrDefault(x => x.Key.Trim() == "BHLDomainName").Value;
                    BHLUser = appConfigdata.SingleOrDefault(x => x.Key.Trim() == "BHLUsername").Value;
                    BHLPass = objGeneratePassword.Decrypt(appConfigdata.SingleOrDefault(x => x.Key.Trim() == "BHLPassword").Value);

                    // The company-specific kiosk path is tried first; when it comes back null or
                    // empty, the lookup falls back to company "ALL" with the generic kiosk id.
                    var kioskId = "eInspectionPlus_Search_" + valuePairs["Company"];
                    BHLPath = objLocalRepository.getBHLPathByComp(valuePairs["Company"], Convert.ToInt16(AppEnums.Module.Equipment).ToString(), "0", kioskId);
                    if(string.IsNullOrEmpty(BHLPath))
                    {
                        kioskId = "eInspectionPlus_Search";
                        BHLPath = objLocalRepository.getBHLPathByComp("ALL", Convert.ToInt16(AppEnums.Module.Equipment).ToString(), "0", kioskId);
                    }
                }

                // tenantHelper is an instance field and is reassigned on every call.
                tenantHelper = new TenantHelper();

                EquipmentListForSearch equipmentList = new EquipmentListForSearch();
                equipmentList.EquipmentsList = new List<Model.Application.Equipment>();

                DBHelper objDbHelper = new DBHelper(tenantHelper.GetTenantData(valuePairs["TenantCode"]), DBHelper.DatabaseType.SqlServer);

                // PageSize comes from FetchRecordsCount and ShowExpired from ShowExpiredUnit, both
                // passed as the configured strings.
                List<DbParameter> param = new List<DbParameter>
                {
                    objDbHelper.GetParameter(DBParameter.UnitNo, valuePairs["UnitNo"]),
                    objDbHelper.GetParameter(DBParameter.CompanyName, valuePairs["Company"]),
                    objDbHelper.GetParameter(DBParameter.PageSize, appConfigdata.SingleOrDefault(x => x.Key.Trim() == "FetchRecordsCount").Value),
                    objDbHelper.GetParameter(DBParameter.PageIndex, valuePairs["PageIndex"]),
                    objDbHelper.GetParameter(DBParameter.ShowExpired, appConfigdata.SingleOrDefault(x => x.Key.Trim() == "ShowExpiredUnit").Value)
                };


                using (var dataReader = objDbHelper.GetDataReader(DBProperty.FindUnitNumberNew, param, System.Data.CommandType.StoredProcedure))
                {
                    // The user and the localization list are loaded only when the page has rows,
                    // so an empty result skips both lookups.
                    if (dataReader != null && dataReader.HasRows)
                    {
                        aspUser = objLocalRepository.GetUserByEmployeeCode(valuePairs["EmployeeCode"], valuePairs["TenantCode"]);
                        List<Localization> localList = new List<Localization>();
                        // When the user is missing or has no culture, localList stays empty and
                        // the status values pass through trimmed but untranslated.
                        if (aspUser != null)
                        {
                            if (!string.IsNullOrEmpty(aspUser.Culture))
                            {
                                localList = localizationObj.GetLocalization(aspUser.Culture, valuePairs["TenantCode"]);
                            }
                        }
                        while (dataReader.Read())
                        {
                            string UnitNo = Convert.ToString(dataReader["UNITNO"]).Trim();
                            // PhysicalStatus and Status are matched case-insensitively, after
                            // trimming, against ResourceKey. The first match's ResourceValue is
                            // used, otherwise the trimmed raw value, and a blank column gives "".
                            // For example, STATUS "Active " with the key "active" mapped to
                            // "Aktiv" yields "Aktiv".
                            Model.Application.Equipment equipmentDetail = new Model.Application.Equipment()
                            {
                                UnitNo = UnitNo,
                                SerialNo = Convert.ToString(dataReader["SERIALNO"]).Trim(),
                                BarcodeNo = Convert.ToString(dataReader["BARCODENO"]).Trim(),
                                PhysicalStatus = !string.IsNullOrEmpty(Convert.ToString(dataReader["PHYSICALSTATUS"]).Trim()) ? (localList.Where(x => x.ResourceKey.Trim().ToLower() == Convert.ToString(dataReader["PHYSICALSTATUS"]).Trim().ToLower()).Select(x => x.ResourceValue).FirstOrDefault() ?? Convert.ToString(dataReader["PHYSICALSTATUS"]).Trim()) : "",
                                Status = !string.IsNullOrEmpty(Convert.ToString(dataReader["STATUS"]).Trim()) ? (localList.Where(x => x.ResourceKey.Trim().ToLower() == Convert.ToString(dataReader["STATUS"]).Trim().ToLower()).Select(x => x.ResourceValue).FirstOrDefault()) ?? Convert.ToString(dataReader["STATUS"]).Trim() : "",
                                Manufacturer = Convert.ToString(dataReader["MANUFACTURER"]).Trim(),
                                ManufacturerDesc = Convert.ToString(dataReader["MANUFACTURERDESC"]).Trim(),
                                ModelCode = Convert.ToString(dataReader["MODELCODE"]).Trim(),
                                ModelDesc = Convert.ToString(dataReader["MODELDESC"]).Trim(),
                            };
                            // A local source resolves the thumbnail at once and none leaves it
                            // empty. Any other source queues the unit number, and a source other
                            // than idm or bhl is not handled by either later branch, so its
                            // Thumbnail stays unset.
                            if (thumbSrc.Trim().ToLower() == "local")
                            {
                                equipmentDetail.Thumbnail = getThumbAPI(fileWOext, files, UnitNo, WebAPIBase, thumbSrc);
                            }
                            else if (thumbSrc.Trim().ToLower() == "none")
                            {
                                equipmentDetail.Thumbnail = "";
                            }
                            else
                                unitNos.Add(UnitNo);

                            // For idm and bhl, every row is added to both lists in reader order,
                            // so unitNos[i] and EquipmentsList[i] describe the same unit; the
                            // index-based loops below rely on this.
                            equipmentList.EquipmentsList.Add(equipmentDetail);
                        }
                    }
                }

                // Counts only the rows on this page, not all matches.
                equipmentList.TotalCount = equipmentList.EquipmentsList.Count;

                //Get Thumbnail for Equipment List
                if (equipmentList.TotalCount > 0)
                {
                    //IDM Integration
                    if (thumbSrc.Trim().ToLower() == "idm")
                    {

                        // When IDM is disabled, response stays null and every row falls through to
                        // the default link.
                        DocumentManager objDocMgr = new DocumentManager();
                        List<DownloadUrl> response = null;
                        if (idmEnabled)
                        {
                            //Get all share url links based on file name
                            response = objDocMgr.GetThumbUrls(unitNos, idmTokenServiceUrl, idmServiceUrl, valuePairs["TenantCode"].ToString(), valuePairs["Company"].ToString());
                        }

                        if (response != null && response.Count() > 0)
                        {
                            for (int i = 0; i < unitNos.Count; i++)
                            {
                                // Matching is a substring test on filename, so the first response
                                // whose name contains the unit number wins; unit "12" takes a file
                                // named for "123" if that file comes first.
                                var myFile = response.FirstOrDefault(r => r.filename.Contains(unitNos[i]));
                                if (myFile == null)
                                {
                                    equipmentList.EquipmentsList[i].Thumbnail = WebAPIBase + "api/Equipment/GetThumbnailByLink?filePath=" + defaultFile;
                                }
                                else
                                {
                                    equipmentList.EquipmentsList[i].Thumbnail = myFile.fileurl;
                                }
                            }
                        }
                        else
                        {
                            // IDM was disabled or returned nothing, so every queued row gets the
                            // default image link.
                            for (int i = 0; i < unitNos.Count; i++)
                            {
                                equipmentList.EquipmentsList[i].Thumbnail = WebAPIBase + "api/Equipment/GetThumbnailByLink?filePath=" + defaultFile;
                            }
                        }
                    }
                    //BHL Integration
                    else if (thumbSrc.Trim().ToLower() == "bhl")
                    {
                        // getBHLShare returns exactly one entry per unit in input order, which
                        // keeps bhlThumbnails[i] aligned with EquipmentsList[i].
                        var bhlThumbnails = getBHLShare(BHLPath, valuePairs["Company"], unitNos, BHLDomain, BHLUser, BHLPass, WebAPIBase, defaultFile, valuePairs["TenantCode"]);

                        for (int i = 0; i < unitNos.Count; i++)
                        {
                            equipmentList.EquipmentsList[i].Thumbnail = bhlThumbnails[i];
                        }
                    }
                }
                return equipmentList;

            }
            catch (Exception ex)
            {
                // Rethrows with the original stack trace intact.
                throw;
            }
        }

        /// <summary>
        /// Searches one page of customers by customer number and company. Thumbnails here are only
        /// local or none: any ThumbSource other than exactly "none" is treated as local and read
        /// from the CustomerImages folder.
        /// </summary>
        public CustomerListForSearch findCustomerNumbersNew(Dictionary<string, string> valuePairs)
        {
            try
            {
                LocalRepository objLocalRepository = new LocalRepository(cs.SetContext(valuePairs["TenantCode"].ToString()));
                List<MstApplicationConfiguration> appConfigdata = objLocalRepository.GetAllAppConfigDetails(valuePairs["TenantCode"].ToString(), valuePairs["EmployeeCode"].ToString());
                string localFolderPath = appConfigdata.SingleOrDefault(x => x.Key.Trim() == "ThumbLocalUrl").Value + "/CustomerImages/Thumbnail/";
                string defaultFile = localFolderPath + "default.png";

                string thumbSrc = appConfigdata.SingleOrDefault(x => x.Key.Trim() == "ThumbSource").Value;
                // The comparison is exact and case-sensitive. With "none" there is no directory
                // read and the arrays stay empty, while "None" or "bhl" still list the folder.
                string[] files = thumbSrc == "none" ? new string[0] : Directory.GetFiles(localFolderPath);
                string[] fileWOext = files.Select(filename => Path.GetFileNameWithoutExtension(filename)).ToArray();
                string WebAPIBase = appConfigdata.SingleOrDefault(x => x.Key.Trim() == "WebAPIBase").Value;
                // Normalizes every non-"none" source to "local" so that getThumbAPI builds links
                // for it.
                thumbSrc = thumbSrc == "none" ? thumbSrc : "local";

                tenantHelper = new TenantHelper();

                CustomerListForSearch customerListForSearch = new CustomerListForSearch();
                customerListForSearch.CustomersList = new List<Customer>();

                DBHelper objDbHelper = new DBHelper(tenantHelper.GetTenantData(valuePairs["TenantCode"]), DBHelper.DatabaseType.SqlServer);

                // Unlike the equipment search, no ShowExpired parameter is sent.
                List<DbParameter> param = new List<DbParameter>
                {
                    objDbHelper.GetParameter(DBParameter.CustomerCode, valuePairs["CustomerNo"]),
                    objDbHelper.GetParameter(DBParameter.CompanyName, valuePairs["Company"]),
                    objDbHelper.GetParameter(DBParameter.PageIndex, valuePairs["PageIndex"]),
                    objDbHelper.GetParameter(DBParameter.PageSize, appConfigdata.SingleOrDefault(x => x.Key.Trim() == "FetchRecordsCount").Value)
                };

                using (var dataReader = objDbHelper.GetDataReader(DBProperty.FindCustomerNumberNew, param, System.Data.CommandType.StoredProcedure))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            string CustomerId = Convert.ToString(dataReader["CUSTOMERID"]).Trim();
                            // The initializer already sets Thumbnail through getThumbAPI, which
                            // returns "" for none; the branch below assigns the same value again.
                            Customer customerDetail = new Customer()
                            {
                                CustomerId = CustomerId,
                                CustomerName = Convert.ToString(dataReader["CUSTOMERNAME"]).Trim(),
                                AddressCode = Convert.ToString(dataReader["AddressCode"]).Trim(),
                                Address1 = Convert.ToString(dataReader["Address1"]).Trim(),
                                City = Convert.ToString(dataReader["City"]).Trim(),
                                Zipcode = Convert.ToString(dataReader["Zipcode"]).Trim(),
                                State = Convert.ToString(dataReader["State"]).Trim(),
                                Thumbnail = getThumbAPI(fileWOext, files, CustomerId, WebAPIBase, thumbSrc),
                            };
                            if (thumbSrc.Trim().ToLower() == "local")
                            {
                                customerDetail.Thumbnail = getThumbAPI(fileWOext, files, CustomerId, WebAPIBase, thumbSrc);
                            }
                            else if (thumbSrc.Trim().ToLower() == "none")
                            {
                                customerDetail.Thumbnail = "";
                            }
                            customerListForSearch.CustomersList.Add(customerDetail);
                        }
                    }
                }

                // Counts only the rows on this page.
                customerListForSearch.TotalCount = customerListForSearch.CustomersList.Count;

                return customerListForSearch;

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns a GetThumbnailByLink URL for the file whose name without extension equals prefix
        /// exactly and case-sensitively, or else for the file named default. Any source other than
        /// local returns "". For example, fileWOext ["U100","default"], files
        /// ["/t/U100.jpg","/t/default.png"] and prefix "U100" give webAPIBase +
        /// "api/Equipment/GetThumbnailByLink?filePath=/t/U100.jpg". Both arrays must be parallel,
        /// and if no default file exists, IndexOf returns -1 and files[-1] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string getThumbAPI(string[] fileWOext, string[] files, string prefix, string webAPIBase, string thumbSrc)
        {
            try
            {
                string Thumbnail = "";
                if (thumbSrc.Trim().ToLower() == "local")
                {
                    if (fileWOext.Contains(prefix))
                    {
                        Thumbnail = webAPIBase + "api/Equipment/GetThumbnailByLink?filePath=" + files[Array.IndexOf(fileWOext, prefix)];
                    }
                    else
                    {
                        Thumbnail = webAPIBase + "api/Equipment/GetThumbnailByLink?filePath=" + files[Array.IndexOf(fileWOext, "default")];
                    }
                }
                return Thumbnail;

            }
            catch (Exception ex)
            {

                throw;
            }
        }

        /// <summary>
        /// Inside a using block holding an Impersonator built from the BHL credentials, fills
        /// {company} and {unitnumber} into the BHLPath template, keeps only its directory part, and
        /// links to the first file found there. A missing or empty directory gets the default link.
        /// The result has one entry per unit, in input order; for example,
        /// "D:/share/{company}/{unitnumber}/x" with C1 and U7 checks D:/share/C1/U7.
        /// </summary>
        public List<string> getBHLShare(string BHLPath, string company, List<string> unitnumber, string BHLDomain, string BHLUser, string BHLPass, string APIbase, string defaultFile, string tenant)
        {
            try
            {
                List<string> BHLfilepath = new List<string>();

                using (new Impersonator(BHLDomain, BHLUser, BHLPass))
                {
                    for (int i = 0; i < unitnumber.Count(); i++)
                    {
                        string fullPath = BHLPath.Replace("{company}", company).Replace("{unitnumber}", unitnumber[i]);
                        // string.Format with no arguments returns the text unchanged, but a brace
                        // left unreplaced in the template makes it throw FormatException.
                        fullPath = string.Format(Path.GetDirectoryName(fullPath));
                        if (Directory.Exists(fullPath))
                        {
                            // Which file comes first depends on the file system's listing order.
                            // The link carries callFrom=bhl and the tenant code so that
                            // GetThumbnailByLink reads it with the BHL credentials.
                            if (Directory.GetFiles(fullPath).Length != 0)
                                BHLfilepath.Add(APIbase + "api/Equipment/GetThumbnailByLink?filePath=" + Directory.GetFiles(fullPath)[0] + "&callFrom=bhl&tenantCode=" + tenant);
                            else
                            {
                                // The default link carries no callFrom, so it is served through
                                // the local branch of GetThumbnailByLink.
                                BHLfilepath.Add(APIbase + "api/Equipment/GetThumbnailByLink?filePath=" + defaultFile);
                            }
                        }
                        else
                        {
                            BHLfilepath.Add(APIbase + "api/Equipment/GetThumbnailByLink?filePath=" + defaultFile);
                        }
                    }
                }
                return BHLfilepath;
            }
            catch (Exception ex)
            {

                throw;
            }
        }

        /// <summary>
        /// Returns the image at path, or NotFoundResult when the path lies outside every configured
        /// root. callFrom "bhl" reads the file under BHL impersonation; any other value serves it
        /// from a local thumbnail folder. A null callFrom throws at ToLower.
        /// </summary>
        public ActionResult GetThumbnailByLink(string path, string callFrom, string tenant)
        {
            try
            {
                if (callFrom.ToLower().Trim() == "bhl")
                {
                    GeneratePassword objGeneratePassword = new GeneratePassword();
                    LocalRepository objLocalRepository = new LocalRepository(cs.SetContext(tenant));

                    // The configuration group is looked up by the callFrom value itself.
                    List<MstApplicationConfiguration> appConfigdata = objLocalRepository.GetAppConfigByGroup(callFrom, tenant);

                    string BHLDomain = appConfigdata.SingleOrDefault(x => x.Key.Trim() == "BHLDomainName").Value;
                    string BHLUser = appConfigdata.SingleOrDefault(x => x.Key.Trim() == "BHLUsername").Value;
                    string BHLPass = objGeneratePassword.Decrypt(appConfigdata.SingleOrDefault(x => x.Key.Trim() == "BHLPassword").Value);
                    // The path is accepted only when its full form starts with the full form of a
                    // configured BHL path cut at its first '{', that is, the fixed root before the
                    // placeholders: "D:/share/{company}/..." gives the root "D:/share/". The check
                    // runs before any impersonation.
                    if (!objLocalRepository.getBHLPaths(tenant).Any(x => System.IO.Path.GetFullPath(path).StartsWith(System.IO.Path.GetFullPath(x.Split('{')[0]))))
                        return new NotFoundResult();

                    using (new Impersonator(BHLDomain, BHLUser, BHLPass))
                    {
                        string fileName = System.IO.Path.GetFileName(path);
                        string contentType = string.Empty;
                        // TryGetContentType sets contentType to null when the extension is
                        // unknown.
                        new FileExtensionContentTypeProvider().TryGetContentType(fileName, out contentType);
                        // The bytes are read here, inside the impersonation block, rather than
                        // handed back as a path to be opened later, after the block has been left.
                        return new FileContentResult(System.IO.File.ReadAllBytes(path), contentType);
                    }
                }
                else
                {
                    // The path is accepted when it lies under the ThumbLocalUrl of any tenant in
                    // the static Appconfigs cache. Appending "/" keeps the root "D:/thumbs" from
                    // also admitting "D:/thumbs2/a.png".
                    if (!LocalRepository.Appconfigs.Values.SelectMany(x => x).Any(x => x.Key.Trim() == "ThumbLocalUrl" && System.IO.Path.GetFullPath(path).StartsWith(System.IO.Path.GetFullPath(x.Value + "/"))))
                        return new NotFoundResult();
                    string fileName = System.IO.Path.GetFileName(path);
                    string contentType = string.Empty;
                    new FileExtensionContentTypeProvider().TryGetContentType(fileName, out contentType);
                    // PhysicalFileResult needs an absolute path and opens the file only when the
                    // result is executed.
                    return new PhysicalFileResult(path, contentType);
                }


            }
            catch (Exception ex)
            {

                throw;
            }
        }


        /// <summary>
        /// Returns the full detail rows for one unit number and company, with no paging, thumbnails
        /// or localization. The rental fields are always set to empty strings.
        /// </summary>
        public EquipmentDetailList getEquipmentByUnit(Dictionary<string, string> valuePairs)
        {
            try
            {
                tenantHelper = new TenantHelper();

                EquipmentDetailList equipmentList = new EquipmentDetailList();
                equipmentList.EquipmentDetailedList = new List<EquipmentDetails>();

                DBHelper objDbHelper = new DBHelper(tenantHelper.GetTenantData(valuePairs["TenantCode"]), DBHelper.DatabaseType.SqlServer);

                List<DbParameter> param = new List<DbParameter>
                {
                    objDbHelper.GetParameter(DBParameter.UnitNo, valuePairs["UnitNo"]),
                    objDbHelper.GetParameter(DBParameter.CompanyName, valuePairs["Company"])
                };


                using (var dataReader = objDbHelper.GetDataReader(DBProperty.GetEquipmentByUnitNumber, param, System.Data.CommandType.StoredProcedure))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            // PhysicalStatus gets only its first character uppercased, so
                            // "available" becomes "Available"; Status is only trimmed.
                            EquipmentDetails equipmentDetail = new EquipmentDetails()
                            {
                                UnitNo = Convert.ToString(dataReader["UNITNO"]).Trim(),
                                Manufacturer = Convert.ToString(dataReader["MANUFACTURER"]).Trim(),
                                SerialNo = Convert.ToString(dataReader["SERIALNO"]).Trim(),
                                BarcodeNo = Convert.ToString(dataReader["BARCODENO"]).Trim(),
                                EquipmentType = Convert.ToString(dataReader["EQUIPMENTTYPE"]).Trim(),
                                ModelCode = Convert.ToString(dataReader["MODELCODE"]).Trim(),
                                ModelDesc = Convert.ToString(dataReader["MODELDESC"]).Trim(),
                                ProductCategory = Convert.ToString(dataReader["PRODUCTCATEGORY"]).Trim(),
                                ProductCategoryDesc = Convert.ToString(dataReader["PRODUCTCATEGORYDESC"]).Trim(),
                                ManufacturerDesc = Convert.ToString(dataReader["MANUFACTURERDESC"]).Trim(),
                                PhysicalStatus = string.IsNullOrEmpty(Convert.ToString(dataReader["PHYSICALSTATUS"]).Trim()) ? "" : Convert.ToString(dataReader["PHYSICALSTATUS"]).Trim()[0].ToString().ToUpper() + Convert.ToString(dataReader["PHYSICALSTATUS"]).Trim().Substring(1),
                                Status = Convert.ToString(dataReader["STATUS"]).Trim(),
                                ParentUnit = Convert.ToString(dataReader["PARENTUNIT"]).Trim(),
                                IsTradeUnit = Convert.ToString(dataReader["ISTRADEUNIT"]).Trim(),
                                OldUnitNo = Convert.ToString(dataReader["OLDUNITNO"]).Trim(),
                                RCCustomer = "",
                                RCStatus = "",
                                RentalNo = "",
                                LineStatus = ""
                            };
                            equipmentList.EquipmentDetailedList.Add(equipmentDetail);
                        }
                        // TotalCount is assigned only when rows exist; an empty result leaves it
                        // unassigned.
                        equipmentList.TotalCount = equipmentList.EquipmentDetailedList.Count;
                    }
                }

                return equipmentList;

            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
