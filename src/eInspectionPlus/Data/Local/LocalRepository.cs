/*
 * Reads and updates tenant-specific data through an Entity Framework Core context on MariaDB:
 * application configuration, images, app version rows, user tokens, and user–company–service
 * center mappings. Most public methods first call SetContext, which replaces the shared _context
 * with a new one built from the named tenant's connection string. Later calls therefore see
 * whichever context was set last. Configuration rows are cached per tenant code in Appconfigs.
 * FillAppconfigsDictionary loads them, overlays secrets from the key vault and stores copies,
 * while GetAppConfigDetails and GetAllAppConfigDetails fill the cache on a miss and then read from
 * it. Write methods persist through SaveChanges within the same call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Master;
using Microsoft.EntityFrameworkCore;
using System.Data.SqlClient;

namespace eInspectionPlus.Data.Local
{
    public partial class LocalRepository
    {
        /// <summary>
        /// Shared by every method of the class and replaced by SetContext on each tenant call. A
        /// method that skips SetContext queries whichever tenant's context was set last.
        /// </summary>
        protected LocalDbContext _context;
        /// <summary>
        /// The default of 3000 holds until FillAppconfigsDictionary overwrites it with the tenant's
        /// ConnectionTimeOut configuration value.
        /// </summary>
        private int ConnectionTimeOut = 3000;
        public LocalRepository(LocalDbContext context)
        {
            try
            {
                // Keeps the injected context, which serves only until the first call that runs
                // SetContext replaces it.
                _context = context;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Callers must run this before querying so that the query reaches the given tenant's
        /// database.
        /// </summary>
        private void SetContext(string tenantCode)
        {
            try
            {
                Model.Common.TenantData tenantData = new Model.Common.TenantData();

                Model.Common.TenantData tenantConfig = TenantHelper.Instance.GetTenantData(tenantCode);

                string connString = tenantConfig.eInspectionPlusConnString;
                // Each call builds new options and a new context, and nothing is reused between
                // tenant calls.
                DbContextOptionsBuilder<LocalDbContext> options = new DbContextOptionsBuilder<LocalDbContext>();
                // Uses the tenant's eInspectionPlus connection string returned by TenantHelper,
                // together with the MariaDb server setting.
                options.UseMySql(connString, ConnectionSetting.MariaDb);
                _context = new LocalDbContext(options.Options);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used for get image details based on given key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public MstApplicationImages GetAppImageDetails(string key, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Compares the id as text, so key must match the id's string form exactly. A miss
                // returns null.
                return _context.Set<MstApplicationImages>().Where(x => x.AppImageId.ToString() == key).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used for FillAppconfigsDictionary.
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public List<MstApplicationConfiguration> FillAppconfigsDictionary(string tenantCode, string currentUser)
        {
            List<MstApplicationConfiguration> lstApp = new List<MstApplicationConfiguration>();
            try
            {
                SetContext(tenantCode);
                // The tenant's cached entry is removed before loading. If anything below throws,
                // the tenant is left uncached and the next GetAppConfigDetails call retries the
                // load.
                if (Appconfigs.ContainsKey(tenantCode))
                {
                    Appconfigs.Remove(tenantCode);
                }
                // Loads every configuration row of the tenant with no filter.
                lstApp = _context.MstApplicationConfiguration.Select(x => x).ToList();

                KeyVaultSetup keyVault = new KeyVaultSetup();
                var isAllowKeyVault = keyVault.EnableKeyVault(tenantCode, "");
                // Key vault values overlay the database values only when key vault is enabled for
                // the tenant; otherwise the stored values are kept.
                if (isAllowKeyVault)
                {
                    var dict = keyVault.GetKeyVaultAppConfig(tenantCode, currentUser);
                    // The overlay is skipped when either the rows or the vault dictionary is
                    // empty, leaving the stored values in place.
                    if (lstApp != null && lstApp.Count > 0 && dict != null && dict.Count > 0)
                    {
                        foreach (MstApplicationConfiguration mstApplicationConfiguration in lstApp.Where(n => n.IsKeyVault == true))
                        {
                            // A company-specific secret wins: for a row with Key "K" and Company
                            // "C", the entry "KC" is used first, and "K" on its own only if "KC"
                            // is absent.
                            if (dict.ContainsKey(mstApplicationConfiguration.Key + mstApplicationConfiguration.Company))
                            {
                                mstApplicationConfiguration.Value = dict.Where((KeyValuePair<string, string> a) => a.Key == mstApplicationConfiguration.Key + mstApplicationConfiguration.Company).SingleOrDefault().Value;
                            }
                            else if (dict.ContainsKey(mstApplicationConfiguration.Key.Trim()))
                            {
                                mstApplicationConfiguration.Value = dict.Where((KeyValuePair<string, string> a) => a.Key == mstApplicationConfiguration.Key).SingleOrDefault().Value;
                            }
                            else
                            {
                                // Any key-vault row without a matching secret aborts the whole
                                // load. The key vault's dictionary for the tenant is cleared, and
                                // an exception whose message starts with "KeyVaultError|" names
                                // the missing key.
                                keyVault.ClearDictionary(tenantCode);
                                throw new Exception("KeyVaultError|Secret " + mstApplicationConfiguration.Key + " is missing on Azure key vault.");
                            }
                        }
                    }
                }

                // Requires a ConnectionTimeOut row: a missing row throws when its Value is read, a
                // non-numeric value makes Convert.ToInt32 throw, and a null value gives 0.
                ConnectionTimeOut = Convert.ToInt32(lstApp.Where(a => a.Key == "ConnectionTimeOut").FirstOrDefault().Value);
                if (!Appconfigs.ContainsKey(tenantCode))
                {
                    // Caches new instances with every property copied. The list returned to this
                    // caller and the cached list therefore share no objects, and edits to one do
                    // not reach the other.
                    Appconfigs.Add(tenantCode, lstApp.Select(x => new MstApplicationConfiguration
                    {
                        Key = x.Key,
                        Value = x.Value,
                        Company = x.Company,
                        Module = x.Module,
                        ValueType = x.ValueType,
                        GroupName = x.GroupName,
                        Description = x.Description,
                        ConfigurationType = x.ConfigurationType,
                        ConfigurationId = x.ConfigurationId,
                        IsVisible = x.IsVisible,
                        IsEditable = x.IsEditable,
                        DefaultValue = x.DefaultValue,
                        CreatedBy = x.CreatedBy,
                        CreatedOn = x.CreatedOn,
                        ModifiedBy = x.ModifiedBy,
                        ModifiedOn = x.ModifiedOn,
                        IsMELNELINSettings = x.IsMELNELINSettings,
                        IsEETSettings = x.IsEETSettings,
                        RecLastUpdatedOn = x.RecLastUpdatedOn,
                        OrderSequence = x.OrderSequence,
                        IsKeyVault = x.IsKeyVault
                    }).ToList());
                }
                return lstApp;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// This function used for get App configuration details.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public MstApplicationConfiguration GetAppConfigDetails(string key, string tenantCode, string currentUser = "")
        {
            try
            {
                // Fills the cache only on a miss. Once the tenant is cached, the database is not
                // queried again, so values stay as loaded until FillAppconfigsDictionary runs
                // again.
                if (Appconfigs == null || Appconfigs.Count <= 0 || !Appconfigs.ContainsKey(tenantCode))
                {
                    FillAppconfigsDictionary(tenantCode, currentUser);
                }
                // Trims the stored key but not the requested one, so key must be passed without
                // surrounding spaces. Returns null when no row matches, and the first match when
                // several companies share the key.
                return Appconfigs[tenantCode].Where(x => x.Key.Trim() == key).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used for get all App configuration details.
        /// </summary>
        /// <returns></returns>
        public List<MstApplicationConfiguration> GetAllAppConfigDetails(string tenantCode, string currentUser)
        {
            List<MstApplicationConfiguration> lstApp = new List<MstApplicationConfiguration>();
            try
            {
                SetContext(tenantCode);
                if (Appconfigs == null || Appconfigs.Count <= 0 || !Appconfigs.ContainsKey(tenantCode))
                {
                    FillAppconfigsDictionary(tenantCode, currentUser);                   
                }
                // Returns the cached list itself rather than a copy, so changes a caller makes to
                // it are seen by later reads for this tenant.
                return Appconfigs[tenantCode];
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used for Get configuration details based on group name.
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public List<MstApplicationConfiguration> GetAppConfigByGroup(string groupName, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Reads the database directly instead of the cache, so key-vault rows come back
                // with their stored values, not the secrets.
                return _context.MstApplicationConfiguration.Where(x => x.GroupName == groupName).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used for update configuration value in database for given key.
        /// </summary>
        /// <param name="appConfig"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public MstApplicationConfiguration UpdateAppConfig(ApplicationConfiguration appConfig, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // The tenant context is already set even when the input is null and nothing is
                // updated.
                if (appConfig == null)
                {
                    return null;
                }
                // Matches on Key alone, so when rows for several companies share a key, only the
                // first one found is changed. Returns null when no row has the key.
                var appConfigRow = _context.MstApplicationConfiguration.FirstOrDefault(b => b.Key == appConfig.Key);
                if (appConfigRow != null)
                {
                    appConfigRow.Value = appConfig.Value;
                    appConfigRow.ModifiedBy = appConfig.ModifiedBy;
                    appConfigRow.ModifiedOn = appConfig.ModifiedOn;
                    // Only the database row changes. A tenant already in Appconfigs keeps its old
                    // value until FillAppconfigsDictionary reloads it.
                    _context.SaveChanges();
                }
                return appConfigRow;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used for Update appversion.
        /// </summary>
        /// <param name="appConfig"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public MstAppVersions UpdateAppversion(ApplicationConfiguration appConfig, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                if (appConfig == null)
                {
                    return null;
                }
                MstAppVersions appversion = null;
                // The key, compared case-insensitively, chooses the platform: "versioncode" picks
                // the active iOS row and "androidversioncode" the active Android row. Any other
                // key leaves appversion null, so nothing is saved and null is returned.
                if (appConfig.Key.ToLower() == "versioncode")
                {
                    appversion = _context.MstAppVersions.FirstOrDefault(b => b.AppPlatform == "eInspectionPlusiOS" && b.IsActive == true);
                }
                else if (appConfig.Key.ToLower() == "androidversioncode")
                {
                    appversion = _context.MstAppVersions.FirstOrDefault(b => b.AppPlatform == "eInspectionPlusAndroid" && b.IsActive == true);
                }
                if (appversion != null)
                {
                    appversion.VersionId = appConfig.Value;
                    // The build number is the version with its dots removed; for example, "2.3.1"
                    // gives "231".
                    appversion.BuildNo = appConfig.Value.Replace(".", "");
                    appversion.UpdateDate = DateTime.UtcNow;
                    _context.SaveChanges();
                }
                return appversion;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used for Insert and update user jwt token.
        /// </summary>
        /// <param name="trnUserToken"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public TrnUserToken InsertJwtToken(TrnUserToken trnUserToken, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Keeps one token row per user: an existing row for the UserId is overwritten in
                // place, otherwise the given object is added as a new row.
                var trntoken = _context.TrnUserToken.FirstOrDefault(b => b.UserId == trnUserToken.UserId);
                if (trntoken != null)
                {
                    trntoken.JwtToken = trnUserToken.JwtToken;
                    trntoken.CreatedDate = trnUserToken.CreatedDate;
                    _context.SaveChanges();
                }
                else
                {
                    _context.Set<TrnUserToken>().Add(trnUserToken);
                    _context.SaveChanges();
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Returns the object passed in, not the tracked row, in both branches.
            return trnUserToken;
        }

        /// <summary>
        /// This function used to get Company and ServiceCenter mapped with UserId
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public MstCompanyAndServiceCenterDetail GetbyParameters(int userId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Rows with IsDelete false count as mapped. With several mappings the query has no
                // ordering, so which row comes first is up to the database.
                return _context.Set<MstCompanyAndServiceCenterDetail>().Where(p => p.UserId.Equals(userId) && p.IsDelete == false).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used to get Company[] that is mapped with UserId
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public List<Model.Common.Company> GetCompanyByUser(int userId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Distinct applies to the projected pair of company and default flag, so a company
                // appears twice if its rows differ in DefaultCompany.
                return _context.Set<MstCompanyAndServiceCenterDetail>().Where(p => p.UserId.Equals(userId) && p.IsDelete == false).Select(m => new Model.Common.Company()
                {
                    CompanyId = m.Company,
                    DefaultCompany = m.DefaultCompany
                }).Distinct().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used to get ServiceCenter[] that is mapped with given UserId and CompanyId
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="company"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public List<Model.Common.ServiceCenter> GetServiceCentersByUser(int userId, string company, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Narrows to one company and de-duplicates on company, service center and default
                // service center flag together.
                return _context.Set<MstCompanyAndServiceCenterDetail>().Where(p => p.UserId.Equals(userId) && p.Company.Equals(company) && p.IsDelete == false).Select(m => new Model.Common.ServiceCenter()
                {
                    Company = m.Company,
                    ServCntr = m.ServiceCenter,
                    DefaultServiceCenter = m.DefaultServiceCenter
                }).Distinct().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used to get ServiceCenter[] that is UnMapped with UserId
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public List<Model.Common.ServiceCenter> GetUnMappedServiceCentersByUser(int userId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Here IsDelete true selects the unmapped rows, the opposite of the mapped
                // queries.
                return _context.Set<MstCompanyAndServiceCenterDetail>().Where(p => p.UserId.Equals(userId) && p.IsDelete == true).Select(m => new Model.Common.ServiceCenter()
                {
                    Company = m.Company,
                    ServCntr = m.ServiceCenter,
                    DefaultCompany = m.DefaultCompany,
                    DefaultServiceCenter = m.DefaultServiceCenter
                }).Distinct().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used to get ServiceCenter[] that is mapped with given UserId and Company
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="company"></param>
        /// <returns></returns>
        public List<MstCompanyAndServiceCenterDetail> GetServiceCentersByUser(int userId, string company)
        {
            try
            {
                // This overload does not call SetContext, so it runs against the current context:
                // either the injected one or the last tenant set by another call. The results are
                // new objects with only Company, ServiceCenter and DefaultServiceCenter filled in.
                return _context.Set<MstCompanyAndServiceCenterDetail>().Where(p => p.UserId.Equals(userId) && p.Company.Equals(company) && p.IsDelete == false).Select(m => new MstCompanyAndServiceCenterDetail()
                {
                    Company = m.Company,
                    ServiceCenter = m.ServiceCenter,
                    DefaultServiceCenter = m.DefaultServiceCenter
                }).Distinct().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used to get Company[] with default flag that is mapped with UserId
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public List<ComServCentr> GetDefaultCompSerCenterUser(int userId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Makes the same selection as GetCompanyByUser, shaped as ComServCentr with only
                // Company and DefaultCompany set.
                return _context.Set<MstCompanyAndServiceCenterDetail>().Where(p => p.UserId.Equals(userId) && p.IsDelete == false).Select(m => new ComServCentr()
                {
                    Company = m.Company,
                    DefaultCompany = m.DefaultCompany,
                }).Distinct().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

    }

}
