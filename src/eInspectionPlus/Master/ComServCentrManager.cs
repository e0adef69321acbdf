/*
 * Works out which companies and service centers a user may use within one tenant, and gathers the
 * default company, vendor and application-configuration data for setup screens. Each method reads
 * "TenantCode" from the caller's dictionary and uses it to build a LocalRepository for that
 * tenant. It then reads the target user's assignments and, on user-edit calls, appends the ones
 * the logged-in editor can see, skipping duplicates. Service-center codes are then joined into a
 * quoted, comma-separated string and passed in the same dictionary to
 * CommonManager.GetServiceCenterList to fetch descriptions, so callers should expect their
 * dictionary to gain keys. The two injected repositories are used only by GetSCByUser (paged
 * assignment query) and GetDefaultCompSerCenterUser (enum option lists).
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace eInspectionPlus.Master
{
    public class ComServCentrManager
    {
        #region Repository declaration
        /// <summary>
        /// Assignment rows queried with sorting, paging and a distinct read in GetSCByUser.
        /// </summary>
        private GenericRepository<MstCompanyAndServiceCenterDetail> _repoCompServCentr;
        /// <summary>
        /// Enum rows filtered by key and IsActive, ordered by DisplayOrder and serialized to JSON
        /// as option lists for vendors and configuration entries.
        /// </summary>
        private GenericRepository<MstEnumData> _repoEnumData;

        #endregion


        #region Constructor Initialize
        public ComServCentrManager(GenericRepository<MstCompanyAndServiceCenterDetail> repoCompServCentr, GenericRepository<MstEnumData> repoEnumData)
        {
            try
            {
                _repoCompServCentr = repoCompServCentr;
                _repoEnumData = repoEnumData;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        // GetCompanyByUser
        public List<Company> GetCompanyByUser(Dictionary<string, string> dictionary)
        {
            try
            {
                    
                ConnectionSetting connectionSetting = new ConnectionSetting();
                // The repository context is chosen by tenant; the dictionary must hold
                // "TenantCode" and "UserId" or the indexer throws KeyNotFoundException.
                LocalRepository localrepo = new LocalRepository(connectionSetting.SetContext(dictionary["TenantCode"]));
                // The base result is the target user's own companies; extra ones are only ever
                // appended after these.
                List<Company> companyList = localrepo.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"]),dictionary["TenantCode"]);
                // Without "CallFrom" the base list is returned as is; with it, companies visible
                // to the editor are merged in.
                if (dictionary.ContainsKey("CallFrom"))
                {
                    string RoleName = string.Empty;
                    int userId =0 ;
                    bool adminFiltered = false;
                    if (dictionary.ContainsKey("RoleId"))
                    {
                        // RoleName stays empty when no "RoleId" is given or the repository returns
                        // null, so the ToLower calls below never run on null.
                        RoleName = localrepo.GetRoleName(Convert.ToInt32(dictionary["RoleId"]),dictionary["TenantCode"]) ?? string.Empty;
                    }
                    List<Company> filtered = new List<Company>();
                    if (dictionary["CallFrom"] == "editUser")
                    {
                        // Only reached for "editUser", where the dictionary must also hold
                        // "IsSuperAdmin" and "LoggedInUserId". The role match is case-insensitive,
                        // e.g. "Admin" or "ADMINISTRATOR" both qualify.
                        if (dictionary["IsSuperAdmin"] == "true" || RoleName.ToLower() == "administrator" || RoleName.ToLower() == "admin") // check super admin or role administrator/admin
                        {
                            // When the admin is editing their own record the repository is asked
                            // with id 0; otherwise it is asked with the admin's own id.
                            if (Convert.ToInt32(dictionary["UserId"]) == Convert.ToInt32(dictionary["LoggedInUserId"]))
                            {
                                userId = 0;
                            }
                            else
                            {
                                userId = Convert.ToInt32(dictionary["LoggedInUserId"]);
                            }

                            filtered = localrepo.GetCompanyByUser(userId, dictionary["TenantCode"]);
                            adminFiltered = true;
                        }
                    }
                    // Reached by non-admin "editUser" calls and by every "editdpuser" call, which
                    // skips the admin branch; the editor's own companies are used. The null check
                    // covers a null value only, so the "LoggedInUserId" key must still be present.
                    if (!adminFiltered && (dictionary["CallFrom"] == "editUser" || dictionary["CallFrom"] == "editdpuser"))
                    {
                        if (dictionary["LoggedInUserId"] != null)
                        {
                            filtered = localrepo.GetCompanyByUser(Convert.ToInt32(dictionary["LoggedInUserId"]), dictionary["TenantCode"]);
                        }
                    }
                    var keys = companyList.Select(x => new { x.CompanyId });
                    if (keys != null)
                    {
                        // Drops from the editor's list every CompanyId the user already has, then
                        // appends the rest. Example: user {1,2}, editor {2,3} gives {1,2,3},
                        // keeping the user's order first.
                        filtered.RemoveAll(x => keys.Any(k => k.CompanyId == x.CompanyId));
                        companyList.AddRange(filtered);
                    }
                }
                return companyList;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Lists every service center assigned to the user across all their companies, with
        /// descriptions fetched per company, default values copied from the assignment rows and the
        /// whole result sorted by description.
        /// </summary>
        public List<ServiceCenter> GetServiceCenterList(Dictionary<string, string> dictionary)
        {
            try
            {
                List<MstCompanyAndServiceCenterDetail> serviceCenterDetails = new List<MstCompanyAndServiceCenterDetail>();
                ConnectionSetting connectionSetting = new ConnectionSetting();
                LocalRepository localrepo = new LocalRepository(connectionSetting.SetContext(dictionary["TenantCode"]));
                serviceCenterDetails = localrepo.GetServiceCenterList(Convert.ToInt32(dictionary["UserId"]));
                List<ServiceCenter> filteredCenters = new List<ServiceCenter>();
                // One description lookup is made per distinct company in the user's assignments.
                List<string> comp = serviceCenterDetails.Select(m => m.Company).Distinct().ToList();
                CommonManager commonManager = new CommonManager();
                string ser = string.Empty;
                if (serviceCenterDetails != null && serviceCenterDetails.Count() > 0)
                {
                    for (int i = 0; i < comp.Count; i++)
                    {
                        List<MstCompanyAndServiceCenterDetail> servCenter = serviceCenterDetails.Where(m => m.Company == comp[i]).ToList();
                        for (int j = 0; j < servCenter.Count; j++)
                        {
                            // Single quotes are doubled for use inside a quoted literal. For
                            // centers A and O'B this builds "'A','O''B',", and the trailing comma
                            // is trimmed when the value is stored.
                            ser += "'" + servCenter[j].ServiceCenter.Replace("'", "''") + "',";
                        }
                        // Both keys are removed before Add because Dictionary.Add throws on an
                        // existing key. The caller's dictionary is left holding the last company's
                        // values.
                        dictionary.Remove("ServiceCenterList");
                        dictionary.Remove("Company");
                        dictionary.Add("ServiceCenterList", ser.TrimEnd(','));
                        dictionary.Add("Company", comp[i]);
                        List<ServiceCenter> serviceCenterDescriptions = commonManager.GetServiceCenterList(dictionary);
                        if (serviceCenterDescriptions != null && serviceCenterDescriptions.Count() > 0)
                        {
                            foreach (var item in serviceCenterDescriptions)
                            {
                                // DefaultCompany and DefaultServiceCenter come from the first
                                // assignment row of the current company.
                                item.DefaultCompany = servCenter.Select(x => x.DefaultCompany).FirstOrDefault();
                                item.DefaultServiceCenter = servCenter.Select(x => x.DefaultServiceCenter).FirstOrDefault();
                                // Only ServCntr is trimmed before the comparison;
                                // DefaultServiceCenter is compared as stored.
                                if (item.ServCntr.Trim() == item.DefaultServiceCenter)
                                {
                                    item.Selected = true;
                                }
                            }
                        }
                        filteredCenters.AddRange(serviceCenterDescriptions);
                        // Cleared so the next company's list does not include this company's
                        // centers.
                        ser = string.Empty;
                    }
                }
                // The sort runs over all companies together, so centers from different companies
                // interleave by description.
                return filteredCenters.OrderBy(x=>x.ServCntrDesc).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the user's service centers for dictionary["Company"], merged with the editor's
        /// centers on "editUser" calls, and fills in each center's description and Selected flag.
        /// </summary>
        public List<ServiceCenter> GetServiceCentersByUser(Dictionary<string, string> dictionary)
        {
            try
            {
                
                ConnectionSetting connectionSetting = new ConnectionSetting();
                List<ServiceCenter> serviceCenters = new List<ServiceCenter>();
                LocalRepository localRepository = new LocalRepository(connectionSetting.SetContext(dictionary["TenantCode"]));
                serviceCenters = localRepository.GetServiceCentersByUser(Convert.ToInt32(dictionary["UserId"]), dictionary["Company"], dictionary["TenantCode"]);
                if (dictionary.ContainsKey("CallFrom"))
                {
                    string RoleName = string.Empty;
                    bool adminFiltered = false;
                    if (dictionary.ContainsKey("RoleId"))
                    {
                        RoleName = localRepository.GetRoleName(Convert.ToInt32(dictionary["RoleId"]), dictionary["TenantCode"]) ?? string.Empty;
                    }
                    // Unlike GetCompanyByUser, only "editUser" triggers a merge here; "editdpuser"
                    // returns the user's own centers unmerged.
                    if (dictionary["CallFrom"] == "editUser")
                    {
                        if (dictionary["IsSuperAdmin"] == "true" || RoleName.ToLower() == "administrator" || RoleName.ToLower() == "admin")
                        {
                            int userId = 0;
                            // Same id rule as for companies: 0 when the admin edits themselves,
                            // otherwise the admin's id.
                            if (Convert.ToInt32(dictionary["LoggedInUserId"]) == Convert.ToInt32(dictionary["UserId"]))
                            {
                                userId = 0;
                            }
                            else
                            {
                                userId = Convert.ToInt32(dictionary["LoggedInUserId"]);
                            }
                            List<ServiceCenter> filteredServiceCenters = localRepository.GetServiceCentersByUser(userId, dictionary["Company"], dictionary["TenantCode"]);
                            var keys = serviceCenters.Select(x => new { x.ServCntr });
                            // Duplicates are detected by exact, untrimmed ServCntr equality, so
                            // "A" and "A " would both be kept.
                            filteredServiceCenters.RemoveAll(x => keys.Any(k => k.ServCntr == x.ServCntr));
                            serviceCenters.AddRange(filteredServiceCenters);
                            adminFiltered = true;
                        }
                    }
                    if (!adminFiltered && dictionary["CallFrom"] == "editUser")
                    {
                        if (dictionary["LoggedInUserId"] != null)
                        {
                            List<ServiceCenter> filteredServiceCenters = localRepository.GetServiceCentersByUser(Convert.ToInt32(dictionary["LoggedInUserId"]), dictionary["Company"], dictionary["TenantCode"]);
                            var keys = serviceCenters.Select(x => new { x.ServCntr });
                            filteredServiceCenters.RemoveAll(x => keys.Any(k => k.ServCntr == x.ServCntr));
                            serviceCenters.AddRange(filteredServiceCenters);
                        }
                    }
                }
                string serviceCenterList = string.Empty;
                if (serviceCenters != null && serviceCenters.Count() > 0)
                {
                    // Example: centers A and O'B become "'A','O''B'", with no trailing comma to
                    // trim.
                    serviceCenterList = "'" + string.Join("','", serviceCenters.Select(m => m.ServCntr.Replace("'", "''")).ToList()) + "'";
                    // Add throws if the caller's dictionary already holds "ServiceCenterList", so
                    // this method cannot be called twice with the same dictionary.
                    dictionary.Add("ServiceCenterList", serviceCenterList);
                    List<ServiceCenter> serviceCenterDescriptions = new CommonManager().GetServiceCenterList(dictionary);
                    if (serviceCenterDescriptions != null && serviceCenterDescriptions.Count() > 0)
                    {
                        foreach (var item in serviceCenters)
                        {
                            // Matching uses trimmed codes. The first match supplies the
                            // description, and a center with no match gets an empty string.
                            List<ServiceCenter> matchingCenters = serviceCenterDescriptions.Where(m => m.ServCntr.Trim() == item.ServCntr.Trim()).ToList();
                            item.ServCntrDesc = matchingCenters.Count() > 0 ? matchingCenters[0].ServCntrDesc : string.Empty;
                            // Selected is true when the row's default center equals its own code
                            // after trimming both.
                            item.Selected = (item.DefaultServiceCenter.Trim().Equals(item.ServCntr.Trim()));
                        }
                    }
                }
                return serviceCenters;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds the settings view model from four sources: the stored default company and
        /// service-center rows, ERP companies not yet among them, vendors with device-type options,
        /// and a fixed set of configuration entries with their option lists.
        /// </summary>
        public CompSCAppConViewModel GetDefaultCompSerCenterUser(Dictionary<string, string> dictionary)
        {
            try
            {
                ConnectionSetting connectionSetting = new ConnectionSetting();
                CompSCAppConViewModel compSCAppConViewModel = new CompSCAppConViewModel();
                LocalRepository localrepo = new LocalRepository(connectionSetting.SetContext(dictionary["TenantCode"]));

                // Read with user id 0 rather than an id from the dictionary.
                var listServiceCenters = localrepo.GetDefaultCompSerCenterUser(0, dictionary["TenantCode"]);
                List<ComServCentr> listDefaultCmpanies = new List<ComServCentr>();
                // A separate list is filled before ERP companies are appended below, so
                // listDefaultCmpanies holds only these rows while listCompServiceCenters ends up
                // with both.
                listDefaultCmpanies.AddRange(listServiceCenters);

                List<ComServCentr> filteredcmp = new List<ComServCentr>();
                // Queries the tenant's ERP database through a stored procedure that takes no
                // parameters.
                DBHelper dbHelper = new DBHelper(new TenantHelper().GetTenantData(dictionary["TenantCode"]), DBHelper.DatabaseType.ERP);
                using (DataSet compdataset = dbHelper.GetDataSet(DBProperty.GetCompanyList, null, CommandType.StoredProcedure))
                {
                    // With no table or no rows, filteredcmp stays empty and nothing is appended.
                    if (compdataset != null && compdataset.Tables.Count > 0 && compdataset.Tables[0].Rows.Count > 0)
                    {
                        filteredcmp = compdataset.Tables[0].AsEnumerable().Select(dataRow => new ComServCentr
                        {
                            Company = Convert.ToString(dataRow["Company"]),
                        }).ToList();
                    }
                }
                var keys = listServiceCenters.Select(x => new { x.Company });
                // ERP companies already present by Company name are dropped. The appended ones
                // have only Company set.
                filteredcmp.RemoveAll(x => keys.Any(k => k.Company == x.Company));
                listServiceCenters.AddRange(filteredcmp);
                List<MstVendorMapping> vendorMappings = localrepo.GetAllVendors();
                List<Vendors> vendors = new List<Vendors>();
                // Each vendor mapping gets the JSON of active enum rows whose Key equals its
                // DeviceType; this is one query per vendor.
                foreach (var vendor in vendorMappings)
                {
                    vendors.Add(
                        new Vendors()
                        {
                            DeviceType = vendor.DeviceType,
                            Vendor = vendor.Vendor,
                            VendorMappingID = vendor.VendorMappingID,
                            EnumData = JsonConvert.SerializeObject(_repoEnumData.GetWithFilter(dictionary["TenantCode"], d => d.Key == vendor.DeviceType && d.IsActive).OrderBy(a => a.DisplayOrder).ToList())
                        }
                        );
                }

                //app config
                List<ApplicationConfiguration> listAppConfig = new List<ApplicationConfiguration>();
                // Only these keys reach the client; a new setting must be added to this filter to
                // appear in listAppConfig.
                List<MstApplicationConfiguration> listMstAppConfig = localrepo.GetAllAppConfigDetails(dictionary["TenantCode"], dictionary["EmployeeCode"]).Where(x => x.Key == "ShortDateFormat" || x.Key == "LongDateFormat" || x.Key == "TimeFormat" || x.Key == "SendReportAs" || x.Key == "IsTradeIn" || x.Key == "BranchRestriction" || x.Key == "IsOpenMailBox" || x.Key == "PageSize" || x.Key == "ShowConfigurationLookup" || x.Key == "ShowExpiredUnit" || x.Key == "ShowRentReady" || x.Key == "IsPrintEnabled" || x.Key == "Printer" || x.Key == "PrinterPlatform" || x.Key == "RentalContract" || x.Key == "RentalContractUpdate" || x.Key == "1_IDM" || x.Key == "2_IDM" || x.Key == "3_IDM" || x.Key == "GoogleAnalyticServices" || x.Key == "MeterUpdate" || x.Key == "RestrictActivity" || x.Key == "ShowProductLine" || x.Key == "eInspectionLogoPath" || x.Key == "RentalReturnDateUpdate" || x.Key == "AutoUpdateRentReady" || x.Key == "RentReadyUpdateActivity" || x.Key == "DisableRentReadyOnActivity" || x.Key == "UpdateMeterWithOutSO").ToList();
                if (listMstAppConfig != null && listMstAppConfig.Count > 0)
                {
                    foreach (var items in listMstAppConfig)
                    {
                        ApplicationConfiguration app = new ApplicationConfiguration();
                        app.ConfigurationId = items.ConfigurationId;
                        app.Key = items.Key;
                        app.Value = items.Value;
                        app.Description = items.Description;
                        app.GroupName = items.GroupName;
                        app.IsEETSettings = items.IsEETSettings;
                        app.OrderSequence = items.OrderSequence;
                        app.CreatedBy = items.CreatedBy;
                        app.CreatedOn = items.CreatedOn;
                        app.ModifiedBy = items.ModifiedBy;
                        app.ModifiedOn = items.ModifiedOn;
                        // This key's options are the Equipment module's actions that have a
                        // nonzero ErpActivityId, not enum rows.
                        if (items.Key == "DisableRentReadyOnActivity")
                        {
                            app.EnumData = JsonConvert.SerializeObject(localrepo.GetActions(Convert.ToInt16(AppEnums.Module.Equipment)).Where(a => a.ErpActivityId != 0).ToList());
                        }
                        else
                        {
                            // All other keys use the active enum rows stored under the same key,
                            // ordered by DisplayOrder.
                            app.EnumData = JsonConvert.SerializeObject(_repoEnumData.GetWithFilter(dictionary["TenantCode"], d => d.Key == items.Key && d.IsActive).OrderBy(a => a.DisplayOrder).ToList());
                        }
                        listAppConfig.Add(app);
                    }
                }
                compSCAppConViewModel.listCompServiceCenters = listServiceCenters;
                compSCAppConViewModel.listAppConfig = listAppConfig;
                compSCAppConViewModel.listDefaultCmpanies = listDefaultCmpanies;
                compSCAppConViewModel.listVendors = vendors;
                return compSCAppConViewModel;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one page of the user's service centers for a company, optionally narrowed by a
        /// text match. Each center gets its description and Selected flag, and the page records the
        /// total count and page settings.
        /// </summary>
        public ServiceCenterList GetSCByUser(Dictionary<string, string> dictionary)
        {
            try
            {
                ServiceCenterList serviceCenterList = new ServiceCenterList();
                serviceCenterList.ServiceCenters = new List<ServiceCenter>();
                ConnectionSetting connectionSetting = new ConnectionSetting();
                LocalRepository localrepo = new LocalRepository(connectionSetting.SetContext(dictionary["TenantCode"]));
                List<MstCompanyAndServiceCenterDetail> serviceCenterDetails = new List<MstCompanyAndServiceCenterDetail>();
                // "ScRecordCount" supplies the page size and "ScSortBy" the ordering choice. Both
                // are read through .Value below, so they must exist for this tenant and employee.
                MstApplicationConfiguration mstApplicationConfigration = localrepo.GetAppConfigDetails("ScRecordCount", dictionary["TenantCode"], dictionary["EmployeeCode"]);
                MstApplicationConfiguration mstSortingConfigration = localrepo.GetAppConfigDetails("ScSortBy", dictionary["TenantCode"], dictionary["EmployeeCode"]);
                string Prefix = dictionary["Prefix"].ToString();
                System.Linq.Expressions.Expression<Func<MstCompanyAndServiceCenterDetail, bool>> whereExpr;
                // An empty "Prefix" gives an unfiltered query for the user and company.
                if (string.IsNullOrEmpty(Prefix))
                {
                    whereExpr = u => u.IsDelete == false && u.UserId == Convert.ToInt32(dictionary["UserId"]) && u.Company == dictionary["Company"];
                }
                else
                {
                    // Contains matches the text anywhere in the code, not only at its start; e.g.
                    // "10" matches both "100" and "A10".
                    whereExpr = u => u.IsDelete == false && u.UserId == Convert.ToInt32(dictionary["UserId"]) && u.Company == dictionary["Company"] && u.ServiceCenter.Contains(Prefix);
                }
                // The query is sorted by service-center code ascending.
                SortExpression<MstCompanyAndServiceCenterDetail> srtExpr = new SortExpression<MstCompanyAndServiceCenterDetail>(u => u.ServiceCenter, System.ComponentModel.ListSortDirection.Ascending);
                int rowCount;
                // A PageNo of "0" passes a page size of 0 instead of the configured count.
                // rowCount is filled by GetDistinct and becomes TotalCount.
                foreach (var items in _repoCompServCentr.GetDistinct(dictionary["TenantCode"], srtExpr, out rowCount, whereExpr, Convert.ToInt32(dictionary["PageNo"]), dictionary["PageNo"] == "0" ? 0 : Convert.ToInt32(mstApplicationConfigration.Value)))
                {
                    ServiceCenter serviceCenter = new ServiceCenter()
                    {
                        Company = items.Company,
                        ServCntr = items.ServiceCenter,
                        DefaultServiceCenter = items.DefaultServiceCenter
                    };
                    serviceCenterList.ServiceCenters.Add(serviceCenter);
                }
                serviceCenterList.TotalCount = rowCount;
                serviceCenterList.PageNo = Convert.ToInt32(dictionary["PageNo"]);
                // PageSize always reports the configured count, even when PageNo is "0" and the
                // query was made with 0.
                serviceCenterList.PageSize = Convert.ToInt32(mstApplicationConfigration.Value);
                string serviceCenterLists = string.Empty;
                if (serviceCenterList.ServiceCenters != null && serviceCenterList.ServiceCenters.Count() > 0)
                {
                    serviceCenterLists = "'" + string.Join("','", serviceCenterList.ServiceCenters.Select(m => m.ServCntr.Replace("'", "''")).ToList()) + "'";
                    // Add throws if "ServiceCenterList" is already in the caller's dictionary.
                    dictionary.Add("ServiceCenterList", serviceCenterLists);
                    List<ServiceCenter> serviceCenterDescriptions = new CommonManager().GetServiceCenterList(dictionary);
                    if (serviceCenterDescriptions != null && serviceCenterDescriptions.Count() > 0)
                    {
                        foreach (var item in serviceCenterList.ServiceCenters)
                        {
                            // Descriptions are matched on trimmed codes; an unmatched center gets
                            // an empty description.
                            List<ServiceCenter> matchingCenters = serviceCenterDescriptions.Where(m => m.ServCntr.Trim() == item.ServCntr.Trim()).ToList();
                            item.ServCntrDesc = matchingCenters.Count() > 0 ? matchingCenters[0].ServCntrDesc : string.Empty;
                            item.Selected = (item.DefaultServiceCenter.Trim().Equals(item.ServCntr.Trim()));
                        }
                        // When ScSortBy is "desc" in any case or spacing, the page is reordered by
                        // description ascending; otherwise it keeps the code order from the query.
                        if (mstSortingConfigration.Value.Trim().ToLower() == "desc")
                        {
                            serviceCenterList.ServiceCenters = serviceCenterList.ServiceCenters.OrderBy(x=>x.ServCntrDesc).ToList();
                        }
                    }
                }
                return serviceCenterList;
            }
            catch (Exception)
            {
                throw;
            }

        }

    }
}
