/*
 * Writes tenant data through the shared _context. It covers app-wide company and service-centre
 * rows and configuration values, password-reset timestamps and passwords, active user counts, and
 * job code configuration rows. Every public method calls SetContext with a tenant code before it
 * reads or writes _context, so that call must stay first. Most methods collect tracked Entity
 * Framework entities in lists and persist them with SaveChanges, often several times within one
 * method. Job code keys are derived by replacing '/' with '_' and adding a Chargeable or
 * NonChargeable suffix, and InsertJobCode and DeleteJobCode both rely on that scheme.
 */
#region Library
using System;
using System.Collections.Generic;
using System.Linq;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Master;
using Newtonsoft.Json;
#endregion

namespace eInspectionPlus.Data.Local
{
    /// <summary>
    /// This responsible to specifing the type of repository
    /// </summary>
    public partial class LocalRepository
    {
        #region App Setting
        /// <summary>
        /// Syncs the app-wide (UserId 0) company/service-centre rows and a fixed set of
        /// configuration keys from a settings dictionary. CompaniesServiceCenters and Details must
        /// hold JSON strings, and TenantCode, CreatedBy, DefaultCompany, DefaultServiceCenter and
        /// EmployeeCode are read as they are reached, so a missing one throws KeyNotFoundException
        /// at that point. Returns the last new row created in company order, or null when every
        /// pair already existed or the list was empty.
        /// </summary>
        public MstCompanyAndServiceCenterDetail UpdateAppSettings(Dictionary<string, object> dictionary)
        {
            try
            {
                // A JSON null yields a null list, which the check below treats like an empty one,
                // so the company rows are skipped entirely.
                var lstCompServiceCenter = JsonConvert.DeserializeObject<List<CompanyServiceCentre>>(dictionary["CompaniesServiceCenters"].ToString());

                this.SetContext(dictionary["TenantCode"].ToString());

                // This call comes before the existing rows are read below, so the match list
                // reflects whatever it leaves for UserId 0.
                this.DeleteCompServiceCenterDetailsOfUser(0, dictionary["TenantCode"].ToString());

                // New rows and matched stored rows are kept apart so they can be saved with
                // AddRange and UpdateRange respectively.
                List<MstCompanyAndServiceCenterDetail> lisCompSerCentDetail = new List<MstCompanyAndServiceCenterDetail>();
                List<MstCompanyAndServiceCenterDetail> lisCompSerCentDetailForUpadte = new List<MstCompanyAndServiceCenterDetail>();
                MstVendorMapping vendorData = new MstVendorMapping();
                MstCompanyAndServiceCenterDetail objMstCompanyServiceCenter = null;

                // Loaded once and never refreshed, so a company/service-centre pair that appears
                // twice in the input and is not stored yet is added twice.
                var lstAlreadyExistCompanies = _context.MstCompanyAndServiceCenterDetail.Where(b => b.UserId == 0).ToList();
                if (lstCompServiceCenter != null && lstCompServiceCenter.Count() > 0)
                {
                    // Ordering by Company decides which new row is left in
                    // objMstCompanyServiceCenter last, and so which one is returned.
                    foreach (var item in lstCompServiceCenter.OrderBy(a => a.Company))
                    {
                        // A match needs both Company and ServiceCenter equal. A matched stored row
                        // is revived with IsDelete false and its defaults overwritten, rather than
                        // inserted again.
                        var data = lstAlreadyExistCompanies.Where(a => a.Company == item.Company && a.ServiceCenter == item.ServiceCenter).FirstOrDefault();
                        if (data != null)
                        {
                            data.DefaultCompany = dictionary["DefaultCompany"].ToString();
                            data.DefaultServiceCenter = dictionary["DefaultServiceCenter"].ToString();
                            data.ModifiedBy = dictionary["CreatedBy"].ToString();
                            data.ModifiedOn = DateTime.UtcNow;
                            data.IsDelete = false;
                            lisCompSerCentDetailForUpadte.Add(data);
                        }
                        else
                        {
                            objMstCompanyServiceCenter = new MstCompanyAndServiceCenterDetail();
                            if (objMstCompanyServiceCenter != null)
                            {
                                objMstCompanyServiceCenter.UserId = 0;
                                objMstCompanyServiceCenter.Company = item.Company;
                                objMstCompanyServiceCenter.ServiceCenter = item.ServiceCenter;
                                objMstCompanyServiceCenter.DefaultCompany = dictionary["DefaultCompany"].ToString();
                                objMstCompanyServiceCenter.DefaultServiceCenter = dictionary["DefaultServiceCenter"].ToString();
                                objMstCompanyServiceCenter.CreatedBy = dictionary["CreatedBy"].ToString();
                                objMstCompanyServiceCenter.CreatedOn = DateTime.UtcNow;
                                objMstCompanyServiceCenter.IsDelete = false;
                                lisCompSerCentDetail.Add(objMstCompanyServiceCenter);
                            }
                        }
                    }
                    // Updates are saved before inserts, in two separate SaveChanges calls. Stored
                    // UserId 0 rows whose pair is absent from the input are not touched here.
                    _context.Set<MstCompanyAndServiceCenterDetail>().UpdateRange(lisCompSerCentDetailForUpadte);
                    _context.SaveChanges();
                    _context.Set<MstCompanyAndServiceCenterDetail>().AddRange(lisCompSerCentDetail);
                    _context.SaveChanges();
                }
                // Details supplies the Apple push vendor name and the value for every
                // configuration key handled in the switch below.
                var Details = JsonConvert.DeserializeObject<CompSCAppConViewModel>(dictionary["Details"].ToString());
                vendorData = _context.MstVendorMapping.Where(x => x.DeviceType == "ApplePushVendor").FirstOrDefault();
                vendorData.Vendor = Details.ApplePushVendor;
                // Update only marks the vendor row as modified. It is written by the first
                // SaveChanges inside the configuration loop, so it is stored only when at least
                // one of the listed keys exists.
                _context.Set<MstVendorMapping>().Update(vendorData);

                // Only these keys are loaded. A key absent from the table is simply not updated,
                // and no row is created for it.
                var lstAppConfigkeys = _context.MstApplicationConfiguration.Where(x => x.Key == "ShortDateFormat"
                                                || x.Key == "LongDateFormat"
                                                || x.Key == "TimeFormat"
                                                || x.Key == "SendReportAs"
                                                || x.Key == "IsTradeIn"
                                                || x.Key == "BranchRestriction"
                                                || x.Key == "IsOpenMailBox"
                                                || x.Key == "PageSize"
                                                || x.Key == "ShowConfigurationLookup"
                                                || x.Key == "ShowExpiredUnit"
                                                || x.Key == "ShowRentReady"
                                                || x.Key == "IsPrintEnabled"
                                                || x.Key == "Printer"
                                                || x.Key == "PrinterPlatform"
                                                || x.Key == "RentalContract"
                                                || x.Key == "RentalContractUpdate"
                                                || x.Key == "1_IDM"
                                                || x.Key == "2_IDM"
                                                || x.Key == "3_IDM"
                                                || x.Key == "GoogleAnalyticServices"
                                                || x.Key == "MeterUpdate"
                                                || x.Key == "RentalReturnDateUpdate"
                                                || x.Key == "RestrictActivity"
                                                || x.Key == "ShowProductLine"
                                                || x.Key == "AutoUpdateRentReady"
                                                || x.Key == "RentReadyUpdateActivity"
                                                || x.Key == "DisableRentReadyOnActivity"
                                                || x.Key == "UpdateMeterWithOutSO")
                                                .ToList();

                if (lstAppConfigkeys != null && lstAppConfigkeys.Count() > 0)
                {
                    foreach (var config in lstAppConfigkeys)
                    {
                        // Every loaded row gets CreatedBy and the current UTC time as its
                        // modifier. A loaded key without a case in the switch, such as
                        // GoogleAnalyticServices, keeps its Value but still gets the new stamp.
                        config.ModifiedBy = dictionary["CreatedBy"].ToString();
                        config.ModifiedOn = DateTime.UtcNow;

                        // Keys map to Details properties of the same name, except the numbered IDM
                        // keys, which map to OneIDM, TwoIDM and ThreeIDM.
                        switch (config.Key)
                        {
                            case "ShortDateFormat":
                                config.Value = Details.ShortDate;
                                break;
                            case "LongDateFormat":
                                config.Value = Details.LongDate;
                                break;
                            case "TimeFormat":
                                config.Value = Details.TimeFormat;
                                break;
                            case "SendReportAs":
                                config.Value = Details.SendReportAs;
                                break;
                            case "IsTradeIn":
                                config.Value = Details.IsTradeIn;
                                break;
                            case "BranchRestriction":
                                config.Value = Details.BranchRestriction;
                                break;
                            case "IsOpenMailBox":
                                config.Value = Details.IsOpenMailBox;
                                break;
                            case "PageSize":
                                config.Value = Details.PageSize;
                                break;
                            case "ShowConfigurationLookup":
                                config.Value = Details.ShowConfigurationLookup;
                                break;
                            case "ShowExpiredUnit":
                                config.Value = Details.ShowExpiredUnit;
                                break;
                            case "ShowRentReady":
                                config.Value = Details.ShowRentReady;
                                break;
                            case "IsPrintEnabled":
                                config.Value = Details.IsPrintEnabled;
                                break;
                            case "Printer":
                                config.Value = Details.Printer;
                                break;
                            case "PrinterPlatform":
                                config.Value = Details.PrinterPlatform;
                                break;
                            case "RentalContract":
                                config.Value = Details.RentalContract;
                                break;
                            case "RentalContractUpdate":
                                config.Value = Details.RentalContractUpdate;
                                break;
                            case "1_IDM":
                                config.Value = Details.OneIDM;
                                break;
                            case "2_IDM":
                                config.Value = Details.TwoIDM;
                                break;
                            case "3_IDM":
                                config.Value = Details.ThreeIDM;
                                break;
                            case "MeterUpdate":
                                config.Value = Details.MeterUpdate;
                                break;
                            case "RentalReturnDateUpdate":
                                config.Value = Details.RentalReturnDateUpdate;
                                break;
                            case "RestrictActivity":
                                config.Value = Details.RestrictActivity;
                                break;
                            case "ShowProductLine":
                                config.Value = Details.ShowProductLine;
                                break;
                            case "AutoUpdateRentReady":
                                config.Value = Details.AutoUpdateRentReady;
                                break;
                            case "RentReadyUpdateActivity":
                                config.Value = Details.RentReadyUpdateActivity;
                                break;
                            case "DisableRentReadyOnActivity":
                                config.Value = Details.DisableRentReadyOnActivity;
                                break;
                            case "UpdateMeterWithOutSO":
                                config.Value = Details.UpdateMeterWithOutSO;
                                break;
                        }

                        // SaveChanges runs once per row, so each value and its stamp are stored as
                        // soon as they are set.
                        this._context.SaveChanges();

                    }

                    // Runs only when at least one configuration row was found, and reads the
                    // TenantCode and EmployeeCode entries.
                    this.FillAppconfigsDictionary(dictionary["TenantCode"].ToString(), dictionary["EmployeeCode"].ToString());
                }
                return objMstCompanyServiceCenter;
            }
            catch (Exception)
            {
                // The bare throw rethrows with the original stack trace, so callers see the same
                // exception the data layer raised.
                throw;
            }
        }
        #endregion

        #region Change Password
        /// <summary>
        /// Function responsible for getting user details by user name
        /// </summary>
        /// <param name="userName">Represents the user name</param>
        /// <param name="tenantCode">Represents the tenant code</param>
        /// <returns>Returns user details</returns>
        public List<MstUser> GetUserByUserName(string userName, string tenantCode)
        {
            try
            {
                this.SetContext(tenantCode);
                // Returns every non-deleted user with exactly this name, or an empty list rather
                // than null when none match.
                return this._context.Set<MstUser>().Where(p => p.UserName == userName && p.IsDelete == false).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Looks up one non-deleted user by employee code and returns null when none matches.
        /// </summary>
        public MstUser GetUserByEmployeeCode(string empCode, string tenantCode)
        {
            try
            {
                this.SetContext(tenantCode);
                // AsEnumerable moves the filter into memory, so it runs over the rows read from
                // the set instead of being translated into the database query.
                return this._context.Set<MstUser>().AsEnumerable().Where(p => p.EmployeeCode == empCode && !p.IsDelete).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Records the current UTC time as the moment a forgot-password link was issued. It applies
        /// to the first user with this name, deleted or not, and returns that user, or null when
        /// none exists.
        /// </summary>
        public MstUser UpdateForgotPwdLinkDate(string userName, string tenantCode)
        {
            try
            {
                this.SetContext(tenantCode);
                var user = _context.MstUser.Where(x => x.UserName == userName).FirstOrDefault();
                if (user != null)
                {
                    // This timestamp starts the validity window that ValidateResetPasswordLink
                    // checks.
                    user.ForgotPwrdLinkDate = DateTime.UtcNow;
                    _context.SaveChanges();
                }

                return user;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Tells whether a reset link for this user name may still be used. It returns true when a
        /// user has no recorded link date, and also while the link date plus linkValidityHours is
        /// not yet past. It returns false once that time has passed or when no user has the name.
        /// </summary>
        public bool ValidateResetPasswordLink(string userName, string linkValidityHours, string tenantCode)
        {
            try
            {
                this.SetContext(tenantCode);
                // Any user with this name and no link date returns true immediately, before any
                // expiry check.
                if (_context.MstUser.Where(x => x.UserName == userName && x.ForgotPwrdLinkDate == null).FirstOrDefault() != null)
                {
                    return true;
                }

                MstUser objUser = _context.MstUser.Where(x => x.UserName == userName && x.ForgotPwrdLinkDate != null).FirstOrDefault();

                if (objUser != null)
                {
                    // Both sides are UTC because the date is written with DateTime.UtcNow.
                    // Example: a link date of 08:00 and linkValidityHours "24" give a deadline of
                    // 08:00 the next day, and at 09:00 that day the deadline is past, so the user
                    // is cleared and false is returned. A non-numeric hours string throws
                    // FormatException.
                    if (Convert.ToDateTime(objUser.ForgotPwrdLinkDate).AddHours(Convert.ToDouble(linkValidityHours)) < DateTime.UtcNow)
                    {
                        objUser = null;
                    }
                }

                if(objUser != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
                
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the password of the user whose primary key is in the UserId entry to the
        /// NewPassword entry, exactly as passed. TenantCode, UserId and NewPassword must all be
        /// present.
        /// </summary>
        public void UpdateNewPassword(Dictionary<string, string> dictionary)
        {
            try
            {
                this.SetContext(dictionary["TenantCode"]);

                // Find looks the user up by primary key. Convert.ToInt32 throws FormatException
                // for a non-numeric UserId.
                var user = this._context.Set<MstUser>().Find(Convert.ToInt32(dictionary["UserId"]));
                if (user != null)
                {
                    user.Password = dictionary["NewPassword"];
                }

                // Runs even when no user was found, in which case nothing is tracked as changed.
                this._context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Counts users that are not deleted, are active, and are not flagged as super admin.
        /// </summary>
        public int GetUserCount(string tenantCode)
        {
            try
            {
                this.SetContext(tenantCode);
                // Count is part of the query, so only the number is returned, not the rows.
                return this._context.Set<MstUser>().Where(p => p.IsDelete == false && p.IsSuperAdmin != true && p.IsActive == true).Count();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Job Code Configuration
        /// <summary>
        /// Applies job code settings in three steps, each saved with its own SaveChanges. First it
        /// updates stored service order keys from lisSOAppConfig, then inserts new key pairs from
        /// lisAppConfig, then updates stored key pairs from lisExistAppConfig. Returns the input
        /// row counts of the insert and update steps as "new|updated", such as "2|1".
        /// </summary>
        public string InsertJobCode(List<ApplicationConfiguration> lisSOAppConfig, List<ApplicationConfiguration> lisAppConfig, List<ApplicationConfiguration> lisExistAppConfig, string insertedBy, string tenantCode)
        {
            int newJobCodeCount = 0, updatedJobCodeCount = 0;

            this.SetContext(tenantCode);

            List<MstApplicationConfiguration> lisSOAppConfigRow = new List<MstApplicationConfiguration>();
            List<MstApplicationConfiguration> lisAppConfigOfNewModule = new List<MstApplicationConfiguration>();
            List<MstApplicationConfiguration> lisExistAppConfigOfCurModule = new List<MstApplicationConfiguration>();

            // A step runs only when at least one entry has a key, but it then loops over every
            // entry in its list.
            if (lisSOAppConfig.Where(x => x.Key != null).ToList().Count > 0)
            {
                for (int i = 0; i < lisSOAppConfig.Count; i++)
                {
                    // Entries whose key is not stored are skipped without error. Both the created
                    // and modified stamps are overwritten with insertedBy and the current UTC
                    // time.
                    MstApplicationConfiguration objAppConfig = _context.MstApplicationConfiguration.Where(x => x.Key == lisSOAppConfig[i].Key).FirstOrDefault();
                    if (objAppConfig != null)
                    {
                        objAppConfig.Value = lisSOAppConfig[i].Value;
                        objAppConfig.CreatedBy = insertedBy;
                        objAppConfig.CreatedOn = DateTime.UtcNow;
                        objAppConfig.ModifiedBy = insertedBy;
                        objAppConfig.ModifiedOn = DateTime.UtcNow;
                        lisSOAppConfigRow.Add(objAppConfig);
                    }
                }
                _context.Set<MstApplicationConfiguration>().UpdateRange(lisSOAppConfigRow);
                _context.SaveChanges();
            }

            if (lisAppConfig.Where(x => x.Key != null).ToList().Count > 0)
            {
                for (int iRow = 0; iRow < lisAppConfig.Count; iRow++)
                {
                    // Value holds description/value pairs separated by '/'. Example: Key
                    // "SO/Repair" with Value "Labour/101/Warranty/102" yields
                    // SO_Repair_ChargeableJobCodeId with Value 101 and Description Labour, plus
                    // SO_Repair_NonChargeableJobCodeId with Value 102 and Description Warranty.
                    string[] strChrAndNChr = lisAppConfig[iRow].Value.Split('/');
                    // Steps through the parts two at a time. An odd number of parts makes
                    // strChrAndNChr[i + 1] throw IndexOutOfRangeException, and a null Value throws
                    // on Split.
                    for (int i = 0; i < strChrAndNChr.Count(); i = i + 2)
                    {
                        MstApplicationConfiguration objMstAppConfig = new MstApplicationConfiguration();

                        #region Add Key, Value & Description
                        string strKey = string.Empty;
                        // Only the first pair gets the Chargeable suffix; every later pair gets
                        // the NonChargeable one.
                        if (i == 0)
                        {
                            strKey = lisAppConfig[iRow].Key.Replace("/", "_") + "_ChargeableJobCodeId";
                        }
                        else
                        {
                            strKey = lisAppConfig[iRow].Key.Replace("/", "_") + "_NonChargeableJobCodeId";
                        }
                        objMstAppConfig.Key = strKey;
                        objMstAppConfig.Value = strChrAndNChr[i + 1];
                        objMstAppConfig.Description = strChrAndNChr[i];
                        #endregion

                        #region Set Known Fields
                        // New rows get fixed metadata: group ServiceOrder, module 0, company and
                        // service centre "all", string value type, visible and editable, and the
                        // job code id as their default value.
                        objMstAppConfig.CreatedBy = insertedBy;
                        objMstAppConfig.CreatedOn = DateTime.UtcNow;
                        objMstAppConfig.ModifiedBy = insertedBy;
                        objMstAppConfig.ModifiedOn = DateTime.UtcNow;
                        objMstAppConfig.GroupName = "ServiceOrder";
                        objMstAppConfig.Module = 0;
                        objMstAppConfig.Company = "all";
                        objMstAppConfig.ServiceCenter = "all";
                        objMstAppConfig.ValueType = "string";
                        objMstAppConfig.ConfigurationType = 1;
                        objMstAppConfig.IsVisible = true;
                        objMstAppConfig.IsEditable = true;
                        objMstAppConfig.DefaultValue = strChrAndNChr[i + 1];
                        objMstAppConfig.IsMELNELINSettings = false;
                        objMstAppConfig.OrderSequence = 0;
                        #endregion

                        lisAppConfigOfNewModule.Add(objMstAppConfig);
                    }
                    // Counted once per input row, however many key rows that row produced.
                    newJobCodeCount = newJobCodeCount + 1;
                }
                _context.Set<MstApplicationConfiguration>().AddRange(lisAppConfigOfNewModule);
                _context.SaveChanges();
            }

            if (lisExistAppConfig.Where(x => x.Key != null).ToList().Count > 0)
            {
                for (int iRow = 0; iRow < lisExistAppConfig.Count; iRow++)
                {
                    // Splits Value exactly as the insert step does, so the same pair and suffix
                    // rules apply here.
                    string[] strChrAndNChr = lisExistAppConfig[iRow].Value.Split('/');
                    for (int i = 0; i < strChrAndNChr.Count(); i = i + 2)
                    {
                        #region Check key Change'/' to '_'
                        string strKey = string.Empty;
                        if (i == 0)
                        {
                            strKey = lisExistAppConfig[iRow].Key.Replace("/", "_") + "_ChargeableJobCodeId";
                        }
                        else
                        {
                            strKey = lisExistAppConfig[iRow].Key.Replace("/", "_") + "_NonChargeableJobCodeId";
                        }
                        #endregion

                        // A derived key with no stored row is skipped, but its input row is still
                        // counted as updated below.
                        MstApplicationConfiguration objExistRecord = _context.MstApplicationConfiguration.Where(x => x.Key == strKey).FirstOrDefault();
                        if (objExistRecord != null)
                        {
                            objExistRecord.Value = strChrAndNChr[i + 1];
                            objExistRecord.Description = strChrAndNChr[i];
                            objExistRecord.ModifiedBy = insertedBy;
                            objExistRecord.ModifiedOn = DateTime.UtcNow;
                            lisExistAppConfigOfCurModule.Add(objExistRecord);
                        }

                    }
                    updatedJobCodeCount = updatedJobCodeCount + 1;
                }
                _context.Set<MstApplicationConfiguration>().UpdateRange(lisExistAppConfigOfCurModule);
                _context.SaveChanges();
            }

            // The result is the new count, a pipe, then the updated count.
            return newJobCodeCount.ToString() + "|" + updatedJobCodeCount.ToString();
        }

        /// <summary>
        /// Removes both derived key rows for each job code key and returns the total number of rows
        /// removed. Example: delKeys ["SO/Repair"] with both SO_Repair rows stored returns 2.
        /// </summary>
        public int DeleteJobCode(List<string> delKeys, string insertedBy, string tenantCode)
        {
            int iRecords = 0;
            this.SetContext(tenantCode);
            for (int i = 0; i < delKeys.Count; i++)
            {
                string strKey = string.Empty;
                // Applies the same '/' to '_' rule as InsertJobCode, so the derived keys match the
                // stored ones.
                strKey = delKeys[i].Replace("/", "_");
                var removeAppConfig = _context.MstApplicationConfiguration.Where(x => x.Key == strKey + "_ChargeableJobCodeId" || x.Key == strKey + "_NonChargeableJobCodeId").ToList();
                // ToList never returns null, so this block runs for every key, even when nothing
                // matched.
                if (removeAppConfig != null)
                {
                    _context.Set<MstApplicationConfiguration>().RemoveRange(removeAppConfig);
                    _context.SaveChanges();

                    #region Mark the service order creation in ERP setting as modified
                    // Matched case-insensitively. This row's modified stamp is refreshed after
                    // every key's removal, so its ModifiedOn reflects the latest job code
                    // deletion.
                    var soInERPConfig = _context.MstApplicationConfiguration.FirstOrDefault(x => x.Key.ToLower() == "socreationinerp");
                    if (soInERPConfig != null)
                    {
                        soInERPConfig.ModifiedBy = insertedBy;
                        soInERPConfig.ModifiedOn = DateTime.UtcNow;
                        _context.Set<MstApplicationConfiguration>().Update(soInERPConfig);
                        _context.SaveChanges();
                    }
                    #endregion

                    // Adds the number of rows actually removed for this key, which is 0 when
                    // neither derived key was stored.
                    iRecords = iRecords + removeAppConfig.Count;
                }
            }
            return iRecords;
        }
        #endregion

        #region Company App Configurations

        /// <summary>
        /// Function responsible for updating company and service center details
        /// </summary>
        /// <param name="compSerDetails">The company and service center detail</param>
        /// <returns>Returns updated company and service center deail</returns>
        public MstCompanyAndServiceCenterDetail UpdateCompServiceCenterDetails_old(MstCompanyAndServiceCenterDetail compSerDetails, string tenantCode)
        {
            try
            {
                // SetContext runs before the null check, so it is called even when compSerDetails
                // is null and the method returns null.
                this.SetContext(tenantCode);
                if (compSerDetails == null)
                    return null;

                // Always inserts a new row, copying the user, company, service centre and defaults
                // from compSerDetails; it never updates a stored row.
                MstCompanyAndServiceCenterDetail objMstCompanyServiceCenter = new MstCompanyAndServiceCenterDetail();

                if (objMstCompanyServiceCenter != null)
                {
                    objMstCompanyServiceCenter.UserId = compSerDetails.UserId;
                    objMstCompanyServiceCenter.Company = compSerDetails.Company;
                    objMstCompanyServiceCenter.ServiceCenter = compSerDetails.ServiceCenter;
                    objMstCompanyServiceCenter.DefaultCompany = compSerDetails.DefaultCompany;
                    objMstCompanyServiceCenter.DefaultServiceCenter = compSerDetails.DefaultServiceCenter;
                    objMstCompanyServiceCenter.IsDelete = false;

                    // When CreatedBy is null, the modifier's name and time become the creation
                    // stamp, and the current UTC time is used if ModifiedOn is also null.
                    if (compSerDetails.CreatedBy != null)
                    {
                        objMstCompanyServiceCenter.CreatedBy = compSerDetails.CreatedBy;
                        objMstCompanyServiceCenter.CreatedOn = compSerDetails.CreatedOn;
                    }
                    else
                    {
                        objMstCompanyServiceCenter.CreatedBy = compSerDetails.ModifiedBy;
                        objMstCompanyServiceCenter.CreatedOn = compSerDetails.ModifiedOn ?? DateTime.UtcNow;
                    }

                    this._context.Set<MstCompanyAndServiceCenterDetail>().Add(objMstCompanyServiceCenter);
                    this._context.SaveChanges();
                }
                // Returns the newly added entity, not the compSerDetails object passed in.
                return objMstCompanyServiceCenter;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
