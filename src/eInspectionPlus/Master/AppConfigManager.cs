/*
 * Reads and writes a tenant's application settings and serves related lookup data: localization
 * pairs, introduction screens, app versions, ERP job codes and the logo image. Each public method
 * is scoped by a tenant code, passed directly or under the "TenantCode" dictionary key. The five
 * generic repositories set in the constructor are the only shared state, and every call on them
 * takes the tenant code. Other reads and writes go through a LocalRepository built per call from
 * ConnectionSetting.SetContext(tenantCode), or through DBHelper stored procedures on the tenant's
 * local or ERP database. Edit writes each posted setting, then calls FillAppconfigsDictionary,
 * then re-reads the full settings list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Email;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Notification;
using Newtonsoft.Json;

namespace eInspectionPlus.Master
{
    /// <summary>
    /// Its fields are only assigned in the constructor. Each method takes its tenant from its
    /// arguments, so nothing here is bound to one tenant.
    /// </summary>
    public class AppConfigManager
    {

        /// <summary>
        /// Generic per-entity repositories. Every GetAll, GetWithFilter, Insert and Update call on
        /// them in this class passes the tenant code explicitly.
        /// </summary>
        GenericRepository<MstApplicationImages> _repoAppImage;
        GenericRepository<MstApplicationConfiguration> _repoAppConfig;
        GenericRepository<MstIntroduction> _repoIntroduction;
        GenericRepository<MstEnumData> _repoEnumData;
        GenericRepository<MstAppVersions> _repoAppVersion;

        /// <summary>
        /// Only stores the given repositories and checks none of them. A null repository shows up
        /// later as a NullReferenceException in the first method that uses that field.
        /// </summary>
        public AppConfigManager(GenericRepository<MstApplicationImages> repoAppImage, GenericRepository<MstApplicationConfiguration> repoAppConfig, GenericRepository<MstIntroduction> repoIntroduction, GenericRepository<MstEnumData> repoEnumData, GenericRepository<MstAppVersions> repoAppVersion)
        {
            try
            {
                _repoAppImage = repoAppImage;
                _repoAppConfig = repoAppConfig;
                _repoIntroduction = repoIntroduction;
                _repoAppVersion = repoAppVersion;
                _repoEnumData = repoEnumData;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns eleven fixed configuration keys together with every localization pair for the
        /// user's culture. The dictionary must hold "TenantCode" and "UserCulture"; a missing key
        /// throws KeyNotFoundException from the indexer.
        /// </summary>
        public CompSCAppConViewModel GetConfigLocalizeValues(Dictionary<string, string> dictionary)
        {
            var compScAppConViewModel = new CompSCAppConViewModel();
            var _localisation = new List<Localization>();

            try
            {
                List<ApplicationConfiguration> ApplicationConfigurations = new List<ApplicationConfiguration>();
                IEnumerable<MstApplicationConfiguration> AppConfigs = new List<MstApplicationConfiguration>();
                // Fetches every setting row of the tenant, and the filter below narrows it in
                // memory, since AppConfigs is typed as IEnumerable.
                AppConfigs = _repoAppConfig.GetAll(dictionary["TenantCode"].ToString());
                // A null result skips the copy but still loads the localization, so the view model
                // then carries an empty settings list.
                if (AppConfigs != null)
                {
                    // Key matches are exact and case-sensitive, so a row stored as "showpassword"
                    // is dropped. ToList materializes the filtered set once before the loop.
                    AppConfigs = AppConfigs.Where(x => x.Key == "EnableADAuthentication" || x.Key == "MessageDelay" || x.Key == "ShowPassword" || x.Key == "ValidationType"
                            || x.Key == "EnableAzureADAuthentication" || x.Key == "OTPExpireMins" || x.Key == "OTPUserDomains" || x.Key == "OTPLoginEnabled"
                            || x.Key == "IsAnalyticsEnabled" || x.Key == "AnalyticsHeadScript" || x.Key == "AnalyticsBodyScript").ToList();
                    // Copies each entity field by field into the model type. EnumData is left
                    // unset here, unlike in GetAllAppConfig.
                    foreach (var item in AppConfigs)
                    {
                        var ac = new ApplicationConfiguration();
                        ac.ConfigurationId = item.ConfigurationId;
                        ac.Key = item.Key;
                        ac.Value = item.Value;
                        ac.Description = item.Description;
                        ac.GroupName = item.GroupName;
                        ac.IsEETSettings = item.IsEETSettings;
                        ac.OrderSequence = item.OrderSequence;
                        ac.CreatedBy = item.CreatedBy;
                        ac.CreatedOn = item.CreatedOn;
                        ac.ModifiedBy = item.ModifiedBy;
                        ac.ModifiedOn = item.ModifiedOn;
                        ac.IsKeyVault = item.IsKeyVault;
                        ApplicationConfigurations.Add(ac);
                    }
                }

                // Localization is read with a stored procedure on the tenant's local database,
                // using connection data from TenantHelper, not through a repository.
                DBHelper _dbhelper = new DBHelper(new TenantHelper().GetTenantData(dictionary["TenantCode"].ToString()), DBHelper.DatabaseType.Local);
                List<System.Data.Common.DbParameter> parameters = new()
                {
                    _dbhelper.GetParameter(DBParameterLocal.Culture, dictionary["UserCulture"].ToString())
                };

                // The using block disposes the reader even if a row read throws. A null reader, or
                // one with no rows, leaves the localization list empty. DBNull values become empty
                // strings through ToString.
                using (var dtreader = _dbhelper.GetDataReader(DBPropertyLocal.GetLocalizationList, parameters, CommandType.StoredProcedure))
                {
                    if (dtreader != null && dtreader.HasRows)
                    {
                        while (dtreader.Read())
                        {
                            Localization localization = new();
                            localization.ResourceKey = dtreader["ResourceKey"].ToString();
                            localization.ResourceValue = dtreader["ResourceValue"].ToString();
                            _localisation.Add(localization);
                        }
                    }
                }

                compScAppConViewModel.listAppConfig = ApplicationConfigurations;
                compScAppConViewModel.listlocal = _localisation;
                return compScAppConViewModel;

            }
            catch (Exception)
            {
                throw;
            }

        }


        /// <summary>
        /// Returns three lists: the visible settings with their pick-list data, the functional
        /// points of the equipment transfer module, and company/activity service-order
        /// authorizations parsed from job code keys. "TenantCode" and "EmployeeCode" are required
        /// in the dictionary; "UserID" is optional.
        /// </summary>
        public ActivityAppConfList GetAllAppConfig(Dictionary<string, string> dictionary)
        {
            try
            {
                int userId = 0;
                List<Model.Common.ServiceOrder> SOAuthorization = new();
                List<ApplicationConfiguration> ApplicationConfigurations = new();
                IEnumerable<MstApplicationConfiguration> AppConfigs = new List<MstApplicationConfiguration>();
                ConnectionSetting _setting = new ConnectionSetting();
                LocalRepository _rep = new LocalRepository(_setting.SetContext(dictionary["TenantCode"]));

                // The result of FillAppconfigsDictionary is the settings source here. Edit makes
                // the same call after saving.
                AppConfigs = _rep.FillAppconfigsDictionary(dictionary["TenantCode"], dictionary["EmployeeCode"]);

                // Without "UserID" the company lookup runs for user 0. A non-numeric value throws
                // FormatException from Convert.ToInt32.
                if (dictionary.ContainsKey("UserID"))
                {
                    userId = Convert.ToInt32(dictionary["UserID"]);
                }
                else
                {
                    userId = 0;
                }
                // The user's companies gate the job code branch below: a key whose company prefix
                // is not in this list adds no authorization.
                List<Company> companyList = _rep.GetCompanyByUser(userId, dictionary["TenantCode"]);

                List<FunctionalPoint> FunctionalPoints = new List<FunctionalPoint>();
                List<MstNotifFunctionalPoint> activityList = new List<MstNotifFunctionalPoint>();
                // Loaded once and used three ways: as the rent-ready pick list, for the ActivityNo
                // lookup, and as the source of the FunctionalPoints output.
                activityList = _rep.GetActions(Convert.ToInt16(AppEnums.Module.EqpTransfer));
                // Rows without IsVisible are skipped entirely, so hidden settings never reach the
                // caller.
                foreach (var item in AppConfigs.Where(x => x.IsVisible))
                {
                    var ac = new ApplicationConfiguration();
                    ac.ConfigurationId = item.ConfigurationId;
                    ac.Key = item.Key;
                    ac.Value = item.Value;
                    ac.Description = item.Description;
                    ac.GroupName = item.GroupName;
                    ac.IsEETSettings = item.IsEETSettings;
                    ac.OrderSequence = item.OrderSequence;
                    ac.CreatedBy = item.CreatedBy;
                    ac.CreatedOn = item.CreatedOn;
                    ac.ModifiedBy = item.ModifiedBy;
                    ac.ModifiedOn = item.ModifiedOn;
                    ac.IsKeyVault = item.IsKeyVault;
                    // For the two rent-ready keys, the pick-list data is the module's actions with
                    // a nonzero ErpActivityId, serialized to JSON in place of enum rows.
                    if (item.Key == EqpTransferEnums.EnableRentReadyOnActivity.ToString() || item.Key == EqpTransferEnums.DisableRentReadyOnActivity.ToString())
                    {
                        ac.EnumData = JsonConvert.SerializeObject((activityList.Where(a => a.ErpActivityId != 0)).ToList());
                    }
                    else if (item.Key == "ValidationType")
                    {
                        // ValidationType options are the active enum rows with the same key,
                        // ordered by DisplayOrder. This gives the same result as the final else
                        // branch.
                        ac.EnumData = JsonConvert.SerializeObject(_repoEnumData.GetWithFilter(dictionary["TenantCode"], d => d.Key == item.Key && d.IsActive).OrderBy(a => a.DisplayOrder).ToList());
                    }
                    else if (item.Key.ToLower().Contains(EqpTransferEnums.ChargeableJobCodeID.ToString().ToLower()))
                    {
                        // A key containing the ChargeableJobCodeID member name, in any case, is
                        // read as parts split on underscores. For "C1_Repair_ChargeableJobCodeID",
                        // the text before the first underscore, "C1", must be one of the user's
                        // company ids, and arrValue holds "C1" then "Repair". A key with no
                        // underscore makes Substring throw ArgumentOutOfRangeException.
                        int idx = companyList.FindIndex(x => x.CompanyId == item.Key.Substring(0, item.Key.IndexOf('_')));

                        string[] arrValue = item.Key.Split('_');

                        // The FindIndex on SOAuthorization skips a company/activity pair that is
                        // already listed, so repeated keys yield one entry. Both parts are
                        // compared case-sensitively.
                        if (idx >= 0 && SOAuthorization.FindIndex(x => x.ActivityName == arrValue[1] && x.Company == arrValue[0]) < 0)
                        {
                            Model.Common.ServiceOrder serviceOrder = new Model.Common.ServiceOrder();
                            serviceOrder.Company = arrValue[0];
                            serviceOrder.ActivityName = arrValue[1];

                            // The activity description is lowercased and stripped of spaces, then
                            // compared with the lowercased middle part, so "Re Pair" matches
                            // "Repair". With no match, ActivityNo is 0 and nothing is thrown.
                            serviceOrder.ActivityNo = activityList.Where(a => a.FunctionalPointDescription.ToLower().Replace(" ", "") == arrValue[1].ToLower()).FirstOrDefault()?.FunctionalPointNo ?? 0;
                            // Every entry built here is marked authorized. A pair that fails the
                            // company check is simply absent from the list.
                            serviceOrder.IsAuthorized = true;

                            SOAuthorization.Add(serviceOrder);
                        }
                    }
                    else
                    {
                        ac.EnumData = JsonConvert.SerializeObject((_repoEnumData.GetWithFilter(dictionary["TenantCode"], a => a.IsActive && a.Key == item.Key).OrderBy(a => a.DisplayOrder).ToList()));
                    }
                    // Job code keys still go into the settings list, but their EnumData is left
                    // unset.
                    ApplicationConfigurations.Add(ac);
                }

                // Functional points are mapped from the full action list, including the actions
                // with ErpActivityId 0 that the rent-ready pick list leaves out.
                foreach (MstNotifFunctionalPoint item in activityList)
                {
                    var fp = new FunctionalPoint();
                    fp.FunctionalPointNo = item.FunctionalPointNo;
                    fp.FunctionalPointDesc = item.FunctionalPointDescription;
                    fp.IsAllowForAbsentEqp = item.IsAllowForAbsentEqp;
                    fp.IsVisible = item.IsVisible;

                    FunctionalPoints.Add(fp);
                }


                ActivityAppConfList activityAppConfList = new ActivityAppConfList();
                activityAppConfList.ApplicationConfigurations = new List<ApplicationConfiguration>();
                activityAppConfList.FunctionalPoints = new List<FunctionalPoint>();
                activityAppConfList.SOAuthorization = new List<Model.Common.ServiceOrder>();
                // All three lists are created at the start of the method, so an empty source
                // yields an empty list rather than null.
                activityAppConfList.ApplicationConfigurations = ApplicationConfigurations;
                activityAppConfList.FunctionalPoints = FunctionalPoints;
                activityAppConfList.SOAuthorization = SOAuthorization;
                return activityAppConfList;

            }

            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// Passes the whole dictionary to the tenant's LocalRepository. Only "TenantCode" is read
        /// here: a missing key throws KeyNotFoundException and a null value throws
        /// NullReferenceException before the repository is reached.
        /// </summary>
        public MstCompanyAndServiceCenterDetail UpdateAppSettings(Dictionary<string, object> dictionary)
        {
            try
            {
                ConnectionSetting setting = new ConnectionSetting();
                LocalRepository rep = new LocalRepository(setting.SetContext(dictionary["TenantCode"].ToString()));
                return rep.UpdateAppSettings(dictionary);
            }

            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Saves a batch of settings posted as JSON under "AppConfig", then returns all of the
        /// tenant's settings re-read from the repository. If the batch turns AD authentication on,
        /// the AD values in the same batch are first tried with a directory lookup. If that lookup
        /// throws, nothing is saved and an empty list is returned. "EmployeeCode" is needed
        /// whenever AD is on or the save runs.
        /// </summary>
        public IList<Model.Master.ApplicationConfiguration> Edit(Dictionary<string, object> dict)
        {

            try
            {
                IList<Model.Master.ApplicationConfiguration> list = JsonConvert.DeserializeObject<IList<Model.Master.ApplicationConfiguration>>(dict["AppConfig"].ToString());
                string tenantCode = dict["TenantCode"].ToString();
                // A single instance is reused for every entry. Each pass overwrites Key, Value,
                // ModifiedBy and ModifiedOn before handing it to the repository, and all other
                // fields stay at their defaults.
                Model.Master.ApplicationConfiguration UpdateAppConfig = new Model.Master.ApplicationConfiguration();
                IList<MstApplicationConfiguration> ListApplicationConfigurations = new List<MstApplicationConfiguration>();

                List<Model.Master.ApplicationConfiguration> ApplicationConfigurations = new List<Model.Master.ApplicationConfiguration>();
                ConnectionSetting setting = new ConnectionSetting();
                LocalRepository rep = new LocalRepository(setting.SetContext(tenantCode));

                string notifyBy = string.Empty;
                // Keys are lowercased for every lookup in this method, so any casing matches.
                // SingleOrDefault throws InvalidOperationException if the batch carries the same
                // key twice.
                var adConfig = list.Where(a => a.Key.ToLower() == "enableadauthentication").SingleOrDefault();
                bool IsAdUpdateAllow = true;
                // Only the exact lowercase "true" counts as on. "True" skips the AD check, and the
                // switch below then stores it as "false".
                if ((adConfig != null && adConfig.Value == "true"))
                {
                    var Input = new Dictionary<string, string>();
                    Input.Add("TenantCode", tenantCode);
                    Input.Add("EmployeeCode", dict["EmployeeCode"].ToString());
                    // Each AD value comes from this batch only, not from stored settings. A batch
                    // that enables AD without the path or credentials passes null for them.
                    Input.Add("VerifyADSetUp", list.Where(a => a.Key.ToLower() == "enableadauthentication").Select(a => a.Value).SingleOrDefault());
                    Input.Add("ADLDAPPath", list.Where(a => a.Key.ToLower() == "adldappath").Select(a => a.Value).SingleOrDefault());
                    Input.Add("ADUserName", list.Where(a => a.Key.ToLower() == "adusername").Select(a => a.Value).SingleOrDefault());
                    Input.Add("ADPassword", list.Where(a => a.Key.ToLower() == "adpassword").Select(a => a.Value).SingleOrDefault());
                    Input.Add("ADRoot", list.Where(a => a.Key.ToLower() == "adroot").Select(a => a.Value).SingleOrDefault());
                    Input.Add("ADFilter", list.Where(a => a.Key.ToLower() == "adfilter").Select(a => a.Value).SingleOrDefault());

                    // Only the lowercase value "userprincipalname" selects UserPrincipalName. Any
                    // other value falls back to sAMAccountName, including a missing key or
                    // "UserPrincipalName".
                    if (list.Where(a => a.Key.ToLower() == "validationtype").Select(a => a.Value).SingleOrDefault() == "userprincipalname")
                    {
                        Input.Add("ValidationType", "UserPrincipalName");
                    }
                    else
                    {
                        Input.Add("ValidationType", "sAMAccountName");
                    }
                    var userManager = new UserManager();
                    // The returned user list is not kept; all that matters is whether
                    // GetADUserList throws. Any exception blocks the whole save.
                    try
                    {
                        var adUserList = userManager.GetADUserList(Input);
                    }
                    catch
                    {
                        IsAdUpdateAllow = false;
                    }
                }
                // Saves when the batch has no AD key, or has it with any value and the lookup did
                // not fail. A batch with AD set to "false" is therefore saved without a lookup.
                if (adConfig == null || IsAdUpdateAllow == true)
                {
                    foreach (var obj in list)
                    {
                        switch (obj.Key.ToLower())
                        {
                            case "notifyby":
                                // notifyby arrives as a JSON list of key/value pairs and is stored
                                // as the values joined by commas. For example,
                                // [{"Key":"1","Value":"Email"},{"Key":"2","Value":"SMS"}] becomes
                                // "Email,SMS", and an empty list becomes "". Because notifyBy is
                                // declared outside the loop, a second notifyby entry in one batch
                                // would start from the first one's text.
                                var dicNotifyBy = JsonConvert.DeserializeObject<IList<KeyValuePair<string, string>>>(obj.Value.ToString());
                                foreach (var item in dicNotifyBy)
                                {
                                    notifyBy = notifyBy + item.Value + ",";
                                }
                                obj.Value = notifyBy.TrimEnd(',');
                                break;
                            // These flags are stored as exactly "true" or "false". Anything other
                            // than lowercase "true", including null, "1" or "True", becomes
                            // "false".
                            case "showplannedreceiptdate":
                                if (obj.Value != "true")
                                    obj.Value = "false";
                                break;
                            case "allocationbyshift":
                                if (obj.Value != "true")
                                    obj.Value = "false";
                                break;
                            case "isssl":
                                if (obj.Value != "true")
                                    obj.Value = "false";
                                break;
                            case "allowbopartallocation":
                                if (obj.Value != "true")
                                    obj.Value = "false";
                                break;
                            case "enableadauthentication":
                                if (obj.Value != "true")
                                    obj.Value = "false";
                                break;
                            default:
                                break;
                        }
                        UpdateAppConfig.Key = obj.Key;
                        // A null value is stored as an empty string.
                        UpdateAppConfig.Value = obj.Value ?? string.Empty;
                        UpdateAppConfig.ModifiedBy = obj.ModifiedBy;
                        UpdateAppConfig.ModifiedOn = obj.ModifiedOn;
                        rep.UpdateAppConfig(UpdateAppConfig, tenantCode);

                        // For the two version code keys, a non-empty value is also passed to
                        // UpdateAppversion, using the same reused object, after the setting itself
                        // is written.
                        if (obj.Key.ToLower() == "versioncode")
                        {
                            if (obj.Value != null && obj.Value != "")
                                rep.UpdateAppversion(UpdateAppConfig, tenantCode);
                        }
                        else if (obj.Key.ToLower() == "androidversioncode")
                        {
                            if (obj.Value != null && obj.Value != "")
                                rep.UpdateAppversion(UpdateAppConfig, tenantCode);
                        }
                    }
                    // Runs the same FillAppconfigsDictionary call that GetAllAppConfig reads from,
                    // after all writes. Its result is discarded here.
                    rep.FillAppconfigsDictionary(tenantCode, dict["EmployeeCode"].ToString());

                    // Returns every row of the tenant, visible or not, unlike GetAllAppConfig.
                    // GroupName is not copied in this loop, and only the rent-ready keys get
                    // action data; ValidationType and job code keys fall through to the enum-row
                    // query.
                    foreach (MstApplicationConfiguration item in _repoAppConfig.GetAll(tenantCode))
                    {
                        var ac = new Model.Master.ApplicationConfiguration();
                        ac.ConfigurationId = item.ConfigurationId;
                        ac.Key = item.Key;
                        ac.Value = item.Value;
                        ac.Description = item.Description;
                        ac.IsEETSettings = item.IsEETSettings;
                        ac.OrderSequence = item.OrderSequence;
                        ac.CreatedBy = item.CreatedBy;
                        ac.CreatedOn = item.CreatedOn;
                        ac.ModifiedBy = item.ModifiedBy;
                        ac.ModifiedOn = item.ModifiedOn;
                        ac.IsKeyVault = item.IsKeyVault;
                        if (item.Key == EqpTransferEnums.EnableRentReadyOnActivity.ToString() || item.Key == EqpTransferEnums.DisableRentReadyOnActivity.ToString())
                        {
                            // As in GetAllAppConfig, rent-ready keys list the module's actions
                            // with a nonzero ErpActivityId.
                            ac.EnumData = JsonConvert.SerializeObject((rep.GetActions(Convert.ToInt16(AppEnums.Module.EqpTransfer)).Where(a => a.ErpActivityId != 0)).ToList());
                        }
                        else
                        {
                            ac.EnumData = JsonConvert.SerializeObject((_repoEnumData.GetWithFilter(tenantCode, a => a.IsActive && a.Key == item.Key).OrderBy(a => a.DisplayOrder).ToList()));
                        }
                        ApplicationConfigurations.Add(ac);
                    }
                    return ApplicationConfigurations;
                }
                // Reached only when the AD lookup failed. The caller gets an empty list, and no
                // setting has been written.
                return ApplicationConfigurations;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends one test message to emailId through EmailManager.SendEmail, using only the
        /// connection values passed in; nothing is read from stored settings. The return value of
        /// SendEmail is discarded, so true here only means that no exception reached this method.
        /// </summary>
        public bool TestMail(string tenantCode, string isSsl, string fromEmail, string userName, string password, string emailId, string host, string portNo, string isSMTPAuth, string clientId, string tenantId, string clientSecret)
        {
            try
            {
                // The body is HTML with <br/> line breaks and embeds the recipient address. The
                // subject embeds the sender address.
                string content = "Congratulations ! The email channel  for your Service desk has now been setup successfully.  <br/>This request comes from the test email that is automatically sent to your email address " + emailId + ". <br/> <br/>Regards, <br/> Web Store";

                string subject = "Requests from " + fromEmail + " are now setup & ready to use";

                EmailManager _email = new EmailManager();
                ConnectionSetting setting = new ConnectionSetting();
                LocalRepository rep = new LocalRepository(setting.SetContext(tenantCode));
                var generatePassword = new GeneratePassword();

                List<String> listTo = new List<string>();
                List<String> listcc = new List<string>();
                listTo.Add(emailId);
                _ = _email.SendEmail(host, isSsl, portNo, userName, password, listTo, listcc, subject, content, fromEmail, null, isSMTPAuth, clientId, tenantId, clientSecret);
            }
            catch (Exception)
            {
                throw;
            }

            return true;
        }

        /// <summary>
        /// Returns the introduction screens whose IsDelete is false. Each screen's text is
        /// localized for the culture and its image link is built from the WebAPIBase setting;
        /// TotalCount is the number of screens mapped.
        /// </summary>
        public IntroductionList GetIntroductionScreens(string tenantCode, string culture)
        {
            try
            {
                ConnectionSetting setting = new ConnectionSetting();

                IEnumerable<MstIntroduction> introductions = null;
                Expression<Func<MstIntroduction, bool>> intro = x => true;

                intro = d => d.IsDelete == false;

                introductions = _repoIntroduction.GetWithFilter(tenantCode, intro);

                LocalizationManager _localization = new LocalizationManager();
                List<Localization> labels = new List<Localization>();
                // Labels for the culture are loaded once and searched in memory for each screen.
                labels = _localization.GetLocalization(culture, tenantCode);

                List<Introduction> FinalIntroductions = new List<Introduction>();
                IntroductionList ViewIntroductions = new IntroductionList();
                // If the repository returns null, the result has no Introductions list and
                // TotalCount keeps its default.
                if (introductions != null)
                {
                    LocalRepository rep = new LocalRepository(setting.SetContext(tenantCode));
                    Introduction item = null;


                    foreach (var introduction in introductions)
                    {
                        // IntroText is the first label whose trimmed ResourceKey equals the screen
                        // Key exactly, or null if none does. ImageUrl is plain concatenation,
                        // fetched again for each screen: a WebAPIBase value "B/" and a path
                        // "p.png" give "B/api/Equipment/GetThumbnailByLink?filePath=p.png". The
                        // stored base value must therefore end with a slash.
                        item = new Introduction
                        {
                            id = introduction.IntroductionId,
                            Key = introduction.Key,
                            IntroText = labels.Where(x => x.ResourceKey.Trim() == introduction.Key).Select(s => s.ResourceValue).FirstOrDefault(),
                            ImageUrl = rep.GetAppConfigDetails(AppEnumsConfiguration.APPKeyEnums.WebAPIBase.ToString(), tenantCode).Value + "api/Equipment/GetThumbnailByLink?filePath=" + introduction.ImageUrl,
                            SortOrder = introduction.SortOrder,
                        };
                        FinalIntroductions.Add(item);

                    }
                    ViewIntroductions.Introductions = FinalIntroductions;
                    ViewIntroductions.TotalCount = FinalIntroductions.Count();
                }
                return ViewIntroductions;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Reads job codes from the ERP database through the GetJobCode stored procedure, passing
        /// compName as the company and prefix as the job code parameter. How prefix is matched is
        /// decided by the procedure.
        /// </summary>
        public List<JobCodeDetails> GetJobCode(string tenantCode, string prefix, string compName)
        {
            try
            {
                List<JobCodeDetails> jobCodeDetailList = new List<JobCodeDetails>();
                DBHelper _dbhelper = new DBHelper(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.ERP);
                List<System.Data.Common.DbParameter> parameters = new()
                {
                    _dbhelper.GetParameter(DBParameter.Company, compName),
                    _dbhelper.GetParameter(DBParameter.JobCode, prefix)
                };

                using (DataSet ds = _dbhelper.GetDataSet(DBProperty.GetJobCode, parameters, CommandType.StoredProcedure))
                {
                    // With no table or no rows, the empty list created above is returned rather
                    // than null.
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            // Each row becomes one JobCodeDetails, with the integer JobID
                            // converted to a string. Field<int> throws InvalidCastException if
                            // JobID is DBNull; the two string fields come back as null for DBNull.
                            jobCodeDetailList = ds.Tables[0].AsEnumerable().Select(dataRow => new JobCodeDetails
                            {
                                JobID = Convert.ToString(dataRow.Field<int>("JobID")),
                                JobCode = dataRow.Field<string>("JobCode"),
                                JobCodeDescription = dataRow.Field<string>("JobCodeDescription")
                            }
                               ).ToList();
                        }
                    }
                }
                return jobCodeDetailList;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Applies job code changes sent as four JSON lists. The current, new and changed entries
        /// go to InsertJobCode in one call, and the keys in deleteSOList go to DeleteJobCode. The
        /// result is the insert message and the delete count joined by a pipe, so message "M" with
        /// three deleted rows gives "M|3".
        /// </summary>
        public string UpdateSOKeys(Dictionary<string, object> dictionary)
        {
            try
            {
                List<ApplicationConfiguration> SOList = JsonConvert.DeserializeObject<List<ApplicationConfiguration>>(dictionary["soList"].ToString());
                List<ApplicationConfiguration> newSOList = JsonConvert.DeserializeObject<List<ApplicationConfiguration>>(dictionary["newSOList"].ToString());
                List<ApplicationConfiguration> updateSOList = JsonConvert.DeserializeObject<List<ApplicationConfiguration>>(dictionary["updateSOList"].ToString());
                List<string> deleteSOList = JsonConvert.DeserializeObject<List<string>>(dictionary["deleteSOList"].ToString());

                string userName = dictionary["UserName"].ToString();
                string removedKeys = string.Join('|', deleteSOList);
                string tenantCode = dictionary["TenantCode"].ToString();

                DBHelper _dbhelperTenant = new DBHelper(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.Local);
                int affectedRows = 0;

                ConnectionSetting _setting = new ConnectionSetting();
                LocalRepository _rep = new LocalRepository(_setting.SetContext(tenantCode));
                string msg = _rep.InsertJobCode(SOList, newSOList, updateSOList, userName, tenantCode);
                // Deletion runs after the insert call and only for a non-empty list. Otherwise the
                // count part of the result is "0".
                if (deleteSOList.Count > 0)
                {
                    affectedRows = _rep.DeleteJobCode(deleteSOList, userName, tenantCode);
                }

                return (msg) + '|' + Convert.ToString(affectedRows);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stores a logo image and keeps the EInspectionLogoPath setting pointing at it; that
        /// setting's Value holds an AppImageId. If no image row has that id, a row for all
        /// companies and service centers is inserted and the setting is rewritten to the new id.
        /// Otherwise the existing row's data and path are overwritten. When the setting exists,
        /// both branches return 1 after the first list element, and an empty list returns 0.
        /// </summary>
        public int UploadAppImage(List<EmployeeImageView> employeeImageView, string userName, string tenantCode)
        {
            try
            {
                int AffectedRow = 0;
                MstApplicationConfiguration appImage;
                List<ApplicationConfiguration> ApplicationConfigurations = new List<ApplicationConfiguration>();
                IEnumerable<MstApplicationConfiguration> AppConfigs = new List<MstApplicationConfiguration>();



                ConnectionSetting _setting = new ConnectionSetting();
                LocalRepository rep = new LocalRepository(_setting.SetContext(tenantCode));


                AppConfigs = _repoAppConfig.GetAll(tenantCode);

                foreach (EmployeeImageView employeeImg in employeeImageView)
                {
                    appImage = new MstApplicationConfiguration();
                    // The setting key is compared case-insensitively with the enum member's name.
                    // SingleOrDefault throws if two rows match.
                    appImage = AppConfigs.Where(x => x.Key.ToLower() == AppEnumsConfiguration.APPKeyEnums.EInspectionLogoPath.ToString().ToLower()).SingleOrDefault();


                    MstApplicationImages item = new MstApplicationImages();
                    // The id is compared as text, AppImageId.ToString() against the stored value.
                    // A stored "007" therefore matches no image with id 7, and an insert follows.
                    IEnumerable<MstApplicationImages> vAppImageData = _repoAppImage.GetWithFilter(tenantCode, x => x.AppImageId.ToString() == appImage.Value);

                    if (vAppImageData.Count() == 0)
                    {
                        item.ImageData = employeeImg.Image;
                        item.ImagePath = employeeImg.ImagePath;
                        item.Company = "all";
                        item.ServiceCenter = "all";
                        item.IsActive = true;
                        item.CreatedBy = userName;
                        item.CreatedOn = DateTime.UtcNow;
                        // Timestamps are UTC. The returned entity's AppImageId is written into the
                        // setting, so later uploads find and update this row instead of inserting
                        // again.
                        item = _repoAppImage.Insert(item, tenantCode);
                        if (item.AppImageId != 0)
                            AffectedRow = AffectedRow + 1;

                        if (appImage != null)
                        {
                            ApplicationConfiguration AC = new ApplicationConfiguration();
                            AC.Key = appImage.Key;
                            AC.Value = item.AppImageId.ToString();
                            AC.ModifiedBy = userName;
                            AC.ModifiedOn = DateTime.UtcNow;
                            rep.UpdateAppConfig(AC, tenantCode);

                            return 1;
                        }
                    }
                    else
                    {
                        // SingleOrDefault throws if several images share the id. Company,
                        // ServiceCenter and CreatedBy keep their stored values.
                        item = vAppImageData.SingleOrDefault();
                        item.ImageData = employeeImg.Image;
                        item.ImagePath = employeeImg.ImagePath;
                        item.IsActive = true;
                        item.ModifiedBy = userName;
                        item.ModifiedOn = DateTime.UtcNow;
                        item = _repoAppImage.Update(item, item.AppImageId, tenantCode);
                        if (item.ModifiedOn != null)
                            AffectedRow = AffectedRow + 1;
                        return 1;
                    }
                }
                return 0;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the versions for one platform, filtered by the active flag. isActive goes
        /// through Convert.ToBoolean, so "true" or "False" work in any case, null converts to
        /// false, and other text throws FormatException. The platform must equal appPlatform.
        /// </summary>
        public AppVersionsList GetAppVersions(string tenantCode, string isActive, string appPlatform)
        {
            try
            {
                ConnectionSetting setting = new ConnectionSetting();

                IEnumerable<MstAppVersions> AppVersions = null;
                Expression<Func<MstAppVersions, bool>> noFilter = x => true;
                Expression<Func<MstAppVersions, bool>> activeFilter = x => x.IsActive == Convert.ToBoolean(isActive);
                Expression<Func<MstAppVersions, bool>> platformFilter = x => x.AppPlatform == appPlatform;



                AppVersions = _repoAppVersion.GetWithFilter(tenantCode, d => d.IsActive == Convert.ToBoolean(isActive) && d.AppPlatform == appPlatform);

                List<Model.Common.AppVersions> FinalAppVersions = new List<Model.Common.AppVersions>();
                AppVersionsList ViewAppVersions = new AppVersionsList();
                // A null result leaves AppVersions unset and TotalCount at its default.
                if (AppVersions != null)
                {
                    Model.Common.AppVersions item = null;



                    foreach (var appVer in AppVersions)
                    {
                        item = new Model.Common.AppVersions
                        {
                            AppVersionId = appVer.AppVersionId,
                            AppPlatform = appVer.AppPlatform,
                            VersionId = appVer.VersionId,
                            BuildNo = appVer.BuildNo,
                            IsActive = appVer.IsActive,
                            UpdateWarning = appVer.UpdateWarning,
                            UpdateMandatory = appVer.UpdateMandatory,
                            UpdateDate = appVer.UpdateDate,
                            AppDownloadURL = appVer.AppDownloadURL
                        };
                        FinalAppVersions.Add(item);

                    }
                    ViewAppVersions.AppVersions = FinalAppVersions;
                    ViewAppVersions.TotalCount = FinalAppVersions.Count();
                }
                return ViewAppVersions;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns eleven fixed keys. Compared with GetConfigLocalizeValues, this set adds
        /// CheckUserSessionExists, Version and CacheTimeOut and has no OTP keys. When key vault is
        /// enabled for the tenant, the two analytics script values are replaced by the vault's
        /// values, which are fetched once before the loop.
        /// </summary>
        public List<ApplicationConfiguration> GetAppConfigOnLogin(string tenantCode, string currentUser)
        {
            try
            {
                List<ApplicationConfiguration> ApplicationConfigurations = new List<ApplicationConfiguration>();
                IEnumerable<MstApplicationConfiguration> AppConfigs = _repoAppConfig.GetAll(tenantCode);

                if (AppConfigs != null)
                {
                    string analyticsHeadScript = string.Empty;
                    string analyticsBodyScript = string.Empty;
                    KeyVaultSetup keyVaultSetup = new KeyVaultSetup();
                    bool isKeyVaultEnabled = keyVaultSetup.EnableKeyVault(tenantCode);
                    if (isKeyVaultEnabled)
                    {
                        analyticsHeadScript = keyVaultSetup.GetKeyVaultAppConfigByKey(AppEnumsConfiguration.APPKeyEnums.AnalyticsHeadScript.ToString(), tenantCode, currentUser);
                        analyticsBodyScript = keyVaultSetup.GetKeyVaultAppConfigByKey(AppEnumsConfiguration.APPKeyEnums.AnalyticsBodyScript.ToString(), tenantCode, currentUser);
                    }


                    // Without ToList, the filter runs lazily inside the foreach. Key matching is
                    // exact and case-sensitive.
                    AppConfigs = AppConfigs.Where(x => x.Key == "EnableADAuthentication" || x.Key == "MessageDelay" || x.Key == "CheckUserSessionExists" || x.Key == "ValidationType"
                    || x.Key == "ShowPassword" || x.Key == "IsAnalyticsEnabled" || x.Key == "AnalyticsHeadScript" || x.Key == "AnalyticsBodyScript" || x.Key == "Version"
                    || x.Key == "EnableAzureADAuthentication" || x.Key == "CacheTimeOut");
                    foreach (var item in AppConfigs)
                    {
                        // IsEETSettings and OrderSequence are not copied here, so they keep their
                        // defaults in this result.
                        var ac = new Model.Master.ApplicationConfiguration();
                        ac.ConfigurationId = item.ConfigurationId;
                        ac.Key = item.Key;
                        ac.Value = item.Value;
                        ac.Description = item.Description;
                        ac.GroupName = item.GroupName;
                        ac.CreatedBy = item.CreatedBy;
                        ac.CreatedOn = item.CreatedOn;
                        ac.ModifiedBy = item.ModifiedBy;
                        ac.ModifiedOn = item.ModifiedOn;
                        ac.IsKeyVault = item.IsKeyVault;

                        // The vault replacement depends only on the tenant flag and the key name,
                        // not on the row's IsKeyVault value.
                        if (isKeyVaultEnabled)
                        {
                            if (item.Key == AppEnumsConfiguration.APPKeyEnums.AnalyticsHeadScript.ToString())
                            {
                                ac.Value = analyticsHeadScript;
                            }
                            if (item.Key == AppEnumsConfiguration.APPKeyEnums.AnalyticsBodyScript.ToString())
                            {
                                ac.Value = analyticsBodyScript;
                            }
                        }
                        ApplicationConfigurations.Add(ac);
                    }
                }
                return ApplicationConfigurations;
            }

            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Calls ClearDictionary on a new KeyVaultSetup, then ClearUpdateTenant on a new
        /// TenantHelper, for the given tenant. If the first call throws, the second does not run.
        /// </summary>
        public void ClearDictionaries(string tenantCode)
        {
            try
            {
                new KeyVaultSetup().ClearDictionary(tenantCode);
                new TenantHelper().ClearUpdateTenant(tenantCode);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads one setting by key through LocalRepository and attaches its active enum rows,
        /// ordered by DisplayOrder, as JSON. When no row is found, an empty model is returned
        /// rather than null, with every field at its default.
        /// </summary>
        public Model.Master.ApplicationConfiguration GetAppConfigByKey(string appConfigKey, string tenantCode, string currentUser, int moduleId)
        {
            try
            {
                Model.Master.ApplicationConfiguration ApplicationConfigurations = new Model.Master.ApplicationConfiguration();
                MstApplicationConfiguration mstAppConfig = new MstApplicationConfiguration();
                ConnectionSetting setting = new ConnectionSetting();
                LocalRepository rep = new LocalRepository(setting.SetContext(tenantCode));
                mstAppConfig = rep.GetAppConfigDetails(appConfigKey, tenantCode);

                if (mstAppConfig != null)
                {
                    ApplicationConfigurations.ConfigurationId = mstAppConfig.ConfigurationId;
                    ApplicationConfigurations.Key = mstAppConfig.Key;
                    ApplicationConfigurations.Value = mstAppConfig.Value;
                    ApplicationConfigurations.Description = mstAppConfig.Description;
                    ApplicationConfigurations.GroupName = mstAppConfig.GroupName;
                    ApplicationConfigurations.IsEETSettings = mstAppConfig.IsEETSettings;
                    ApplicationConfigurations.OrderSequence = mstAppConfig.OrderSequence;
                    ApplicationConfigurations.CreatedBy = mstAppConfig.CreatedBy;
                    ApplicationConfigurations.CreatedOn = mstAppConfig.CreatedOn;
                    ApplicationConfigurations.ModifiedBy = mstAppConfig.ModifiedBy;
                    ApplicationConfigurations.ModifiedOn = mstAppConfig.ModifiedOn;
                    ApplicationConfigurations.EnumData = JsonConvert.SerializeObject((_repoEnumData.GetWithFilter(tenantCode, a => a.IsActive && a.Key == mstAppConfig.Key).OrderBy(a => a.DisplayOrder).ToList()));
                }
                return ApplicationConfigurations;
            }

            catch (Exception)
            {
                throw;
            }
        }

    }
}
