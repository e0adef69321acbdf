/*
 * Signs a user in for a tenant and builds the AppUser the client receives, or returns null when
 * sign-in fails. It reads the tenant's configuration rows once, picks Azure AD, AD/LDAP or local
 * matching, and builds a user filter. It then checks credentials, either by LDAP or by comparing
 * the encrypted password through a second query with the same filter. For each user that passes,
 * it fills an AppUser with defaults, a JWT, a profile image and mobile menus. Role authorizations,
 * configuration and a localization-sync flag are added only when the login carries the matching
 * last-sync date.
 */
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using Newtonsoft.Json;
using Microsoft.IdentityModel.Tokens;
using System.Security.Claims;
using Microsoft.Extensions.Options;
using eInspectionPlus.Common;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Model.Application;
using static eInspectionPlus.Common.AppEnums;
using eInspectionPlus.Data.Local.Models.v5.Admin;
using eInspectionPlus.Model.v5;
using eInspectionPlus.Data.Common.Models;
namespace eInspectionPlus.Master
{
        public partial class UserManager
        {
        /// <summary>  
        /// <see cref="AppUser"/> ValidateAppUser(<see cref="Login"/> login);
        /// To Validate AppUser
        /// <paramref name="login.TenantCode, login.UserName, login.Password"/> 
        /// </summary>  
        /// <returns>AppUser</returns>  
        /// <exception cref="Exception"></exception> 
        public AppUser ValidateAppUser(Login login, IOptions<DefaultSetting> defaultSetting)
            {
                // Any exception is rethrown unchanged, so database, LDAP lookup, time-zone and
                // REST failures reach the caller.
                try
                {
                    bool IsSuperAdmin = false;
                    List<ApplicationConfiguration> ApplicationConfig = new List<ApplicationConfiguration>();
                    // The repository is bound to the tenant's own context, and the configuration
                    // rows read here serve every key lookup below.
                    LocalRepository _repo = new LocalRepository(cs.SetContext(login.TenantCode));
                    List<MstApplicationConfiguration> ApplicationConfigs = _repo.GetAllAppConfigDetails(login.TenantCode, string.Empty);
                    // Each key read with SingleOrDefault must exist exactly once. A missing key
                    // throws when Value is read, and a duplicate throws from SingleOrDefault.
                    string adconfig = ApplicationConfigs.SingleOrDefault(x => x.Key.Trim() == "EnableADAuthentication").Value;
                    // Lowercased so the comparisons with "userprincipalname" below ignore the case
                    // of the stored value.
                    string validatioType = ApplicationConfigs.SingleOrDefault(x => x.Key.ToLower().Trim() == "validationtype").Value.ToLower();
                    // This flag takes the first matching row, so a duplicated key does not throw
                    // here as it would above.
                    string EnableAzureADAuthentication = Convert.ToString(ApplicationConfigs.Where(x => x.Key == "EnableAzureADAuthentication")?.FirstOrDefault().Value ?? null);
                    // Starts as an always-true filter and is replaced by the built predicate
                    // before the first query.
                    System.Linq.Expressions.Expression<Func<MstUser, bool>> expr = c => true;

                    // PredicateBuilder.True gives a neutral start, and each And below adds
                    // conditions to it. The same predicate is extended again with the password
                    // check.
                    System.Linq.Expressions.Expression<Func<MstUser, bool>> predicate = PredicateBuilder.True<MstUser>();



                    // The Azure AD branch needs both the client's request and the tenant flag. It
                    // accepts the login name as either UserName or PrincipalName, and only for
                    // active, non-deleted Azure AD users.
                    if (login.IsAzureAD && EnableAzureADAuthentication.ToLower() == "true")
                    {
                        predicate = predicate.And(d => d.IsDelete == false && d.IsAzureADUser == true && d.IsActive == true && (d.UserName == login.UserName || d.PrincipalName == login.UserName));
                    }
                    else if (adconfig == "true" || adconfig == "1")
                    {
                        // For AD users, validation type "userprincipalname" matches the login name
                        // against PrincipalName. Any other value matches it against UserName.
                        if(validatioType == "userprincipalname")
                        {
                            predicate = predicate.And(d => d.IsDelete == false && d.IsADUser == true && d.PrincipalName == login.UserName);            

                        }
                        else
                        {
                            predicate = predicate.And(d => d.IsDelete == false && d.IsADUser == true && d.UserName == login.UserName);

                        }       
                    }                
                    else
                    {
                        // Local accounts match on name only here; the password condition is added
                        // after the LDAP decision.
                        predicate = predicate.And(d => d.IsDelete == false && d.UserName == login.UserName);
                    }
                    expr = predicate;

                    IEnumerable<MstUser> _user = null;
                    AppUser appUser = null;
                  
                    // The first query finds candidate users without checking any password.
                    _user = _repoUser.GetWithFilter(login.TenantCode, expr);
                    if (_user != null && _user.Count() > 0)
                    {
                        // The newer of ModifiedOn and CreatedOn, falling back to CreatedOn when
                        // ModifiedOn is null. It is compared with LastRoleSyncDate further down.
                        DateTime? ModifiedDate = _user.Select(x => x.ModifiedOn != null ? x.ModifiedOn : x.CreatedOn).FirstOrDefault();
                        // Taken from the first candidate; .Value throws if IsSuperAdmin is null. A
                        // super admin on an AD tenant skips LDAP and goes through the local
                        // password check.
                        IsSuperAdmin = _user.Select(x => x.IsSuperAdmin).FirstOrDefault().Value;
                        int UserId;

                        // UserId is resolved with the same name rule as the filter. It is 0 when
                        // nothing matches, which blocks the LDAP attempt.
                        if (adconfig == "true" || adconfig == "1")
                        {
                            if(validatioType == "userprincipalname")
                            {
                                UserId = _user.Where(x => x.PrincipalName.Equals(login.UserName) && x.IsADUser == true).Select(x => x.UserId).FirstOrDefault();

                            }
                            else
                            {
                                UserId = _user.Where(x => x.UserName.Equals(login.UserName)).Select(x => x.UserId).FirstOrDefault();

                            }                            
                        }                        
                        else
                        {
                            UserId = _user.Where(x => x.UserName.Equals(login.UserName)).Select(x => x.UserId).FirstOrDefault();
                        }
                        // Records whether LDAP handled the credentials, so the local password
                        // query is not run as well.
                        bool isLdapChecked = false;
                        if (adconfig == "true" || adconfig == "1") // do this when LDAP is on
                        {
                                    // LDAP is tried only for a resolved user with a non-empty
                                    // password who is not a super admin.
                                    if (UserId != 0 && !string.IsNullOrEmpty(login.Password) && !IsSuperAdmin)
                                    {
                                        isLdapChecked = true;
                                        try
                                        {
                                            // The directory path comes from the ADLDAPPath
                                            // configuration row, and getLDAPUser's result replaces
                                            // the candidate list. Any exception in this block sets
                                            // _user to null, so the method returns null.
                                            LDAPManager ldap = new LDAPManager();
                                            MstApplicationConfiguration ApplicationConfiguration = ApplicationConfigs.SingleOrDefault(x => x.Key.Trim() == "ADLDAPPath");
                                            ldap.ldapPath = ApplicationConfiguration.Value;
                                            // The user name is passed through RemoveInvalidChar
                                            // before the directory call; the password is passed as
                                            // typed.
                                            ldap.userName = CommonManager.RemoveInvalidChar(login.UserName);
                                            ldap.password = login.Password;
                                            _user = ldap.getLDAPUser(_user, validatioType);
                                        }
                                        catch (Exception)
                                        {
                                            _user = null;
                                        }
                                    }
                        }
                        // The local password check runs when LDAP was not used and this is not an
                        // enabled Azure AD sign-in. Azure AD sign-ins therefore need no password
                        // here.
                        if (!isLdapChecked && (!login.IsAzureAD || EnableAzureADAuthentication.ToLower() != "true"))
                        {
                            if (!string.IsNullOrEmpty(login.Password))
                            {
                                GeneratePassword pwdEncryption = new GeneratePassword();
                                // The caller's Login object is overwritten with the encrypted
                                // password. The lambda captures login, so the query compares the
                                // stored Password column with this encrypted value.
                                login.Password = pwdEncryption.Encrypt(login.Password);
                                predicate = predicate.And(d => d.Password == login.Password);
                                // The query repeats the original filter plus the password. If
                                // nothing matches, no AppUser is built and null is returned.
                                _user = _repoUser.GetWithFilter(login.TenantCode, predicate);
                            }
                            else
                            {
                                _user = null;
                            }
                        }
                    // CommonParameters feeds the service-center description lookup for the user's
                    // default service center.
                    CommonManager common = new CommonManager();
                    Dictionary<string, string> CommonParameters = new Dictionary<string, string>();



                    // Each matching row is processed in turn and assigns appUser, so with several
                    // rows the last one built is returned.
                    if (_user != null)
                    {
                        var localizationManager = new LocalizationManager();
                        List<Localization> localizations = new List<Localization>();
                        foreach (var user in _user)
                        {
                           
                           
                            // Localization rows for the user's trimmed culture. They supply the
                            // menu titles and the local half of the localization-sync check.
                            localizations = localizationManager.GetLocalization(user.Culture.Trim(),login.TenantCode);

                            MstRole role = _repo.GetRoleOnlyById(user.RoleId, login.TenantCode);
                            MstCompanyAndServiceCenterDetail CandSDetails = _repo.GetbyParameters(user.UserId, login.TenantCode);
                            List<User> userWithImg = _repo.GetEmpImg(login.TenantCode, user.EmployeeCode);
                            string imgPath = string.Empty;
                            byte[] imgData = null;
                            if (userWithImg != null && userWithImg.Count > 0)
                            {
                                imgPath = userWithImg.FirstOrDefault()?.UserImgPath;
                                imgData = userWithImg.FirstOrDefault()?.UserImgData;
                            }

                            if (user.UserName != null)
                            {
                                string offsettimezone = string.Empty;
                                // The Windows time-zone id is converted to its IANA form for
                                // TimeZoneIdentifier. FindSystemTimeZoneById below also requires
                                // user.TimeZone to be a valid system id.
                                offsettimezone = TimeZoneConverter.TZConvert.WindowsToIana(user.TimeZone);

                                // ShortTimeZone is the standard abbreviation of the user's zone,
                                // named in the user's culture. LastActivityDate is copied before
                                // it is updated below, so the client sees the previous activity
                                // time.
                                appUser = new AppUser()
                                {
                                    UserId = user.UserId,
                                    UserName = user.UserName,
                                    PrincipalName = user.PrincipalName,
                                    EmployeeCode = user.EmployeeCode,
                                    EmployeeName = user.EmployeeName,
                                    RoleId = user.RoleId,
                                    RoleName = role.RoleName,
                                    Culture = user.Culture,
                                    TimeZone = user.TimeZone,
                                    ShortTimeZone = TimeZoneNames.TZNames.GetAbbreviationsForTimeZone(TimeZoneInfo.FindSystemTimeZoneById(user.TimeZone).Id, user.Culture).Standard,
                                    TimeZoneIdentifier = offsettimezone,
                                    TenantCode = login.TenantCode,
                                    Email = user.Email,
                                    IsActive = user.IsActive,
                                    LastActivityDate = user.LastActivityDate
                                };
                                // Without a company and service-center mapping, the three defaults
                                // are empty strings rather than null.
                                if (CandSDetails == null)
                                {
                                    appUser.DefaultCompany = "";
                                    appUser.DefaultServCenter = "";
                                    appUser.DefaultServCenterDesc = "";
                                }
                                else
                                {
                                    CommonParameters.Add("Company", CandSDetails.DefaultCompany);
                                    CommonParameters.Add("TenantCode", login.TenantCode);
                                    // The single default service center is sent wrapped in single
                                    // quotes. The description is read from the first service
                                    // center returned.
                                    CommonParameters.Add("ServiceCenterList", "'" + CandSDetails.DefaultServiceCenter + "'");
                                    List<ServiceCenter> serviceCenter = common.GetServiceCenterList(CommonParameters);
                                    appUser.DefaultCompany = CandSDetails.DefaultCompany;
                                    appUser.DefaultServCenter = CandSDetails.DefaultServiceCenter;
                                    appUser.DefaultServCenterDesc = serviceCenter[0].ServCntrDesc;
                                }
                                // The token is generated only after the AppUser is filled, since
                                // GenerateJwtToken receives this AppUser.
                                appUser.JwtToken = this.GenerateJwtToken(null, defaultSetting, appUser);
                                // The image is located from the WebAPIBase and RootPath
                                // configuration values together with the employee code and user
                                // id.
                                appUser.ProfileImage = this.GetProfileImage(ApplicationConfigs.SingleOrDefault(x => x.Key.Trim() == "WebAPIBase").Value, ApplicationConfigs.SingleOrDefault(x => x.Key.Trim() == "RootPath").Value, appUser.EmployeeCode, appUser.UserId.ToString(), login.TenantCode);
                                // The new UTC activity time is saved to the user row; the AppUser
                                // keeps the value read before this update.
                                user.LastActivityDate = DateTime.UtcNow;
                                _repoUser.Update(user, user.UserId, login.TenantCode);


                                // Service centers not mapped to this user, loaded by user id and
                                // tenant.
                                appUser.UnMappedServiceCenter = _repo.GetUnMappedServiceCentersByUser(appUser.UserId, login.TenantCode);

                            }

                            // Menus for the role are filtered using four configuration flags. Each
                            // title is the localized value whose trimmed, lowercased ResourceKey
                            // equals the trimmed, lowercased MenuCode; for example, MenuCode " WO
                            // " matches ResourceKey "wo". When no match exists, MenuDescription is
                            // used.
                            appUser.AppMenus = new List<MobileAppMenu>();
                            appUser.AppMenus = _repo.getMenusForMobile(appUser.RoleId, login.TenantCode, ApplicationConfigs.SingleOrDefault(x => x.Key.Trim() == "IsOfflineFeatureEnabled").Value, ApplicationConfigs.SingleOrDefault(x => x.Key.Trim() == "IsRFIDAvailable").Value, ApplicationConfigs.SingleOrDefault(x => x.Key.Trim() == "EnableCycleCount").Value, ApplicationConfigs.SingleOrDefault(x => x.Key.Trim() == "EnableAddEquipment").Value).Select(x => new MobileAppMenu()
                            {
                                Title = localizations.Where(y => y.ResourceKey.Trim().ToLower() == x.MenuCode.Trim().ToLower()).Select(y => y.ResourceValue).FirstOrDefault() ?? x.MenuDescription,
                                Type = x.MenuType,
                                ActiveImage = x.ActiveImage,
                                InactiveImage = x.InactiveImage
                            }).ToList();



                            // A null LastRoleSyncDate means the client asked for no role data, and
                            // RoleAuthorizations is left unset.
                            if (login.LastRoleSyncDate != null)
                            {
                                bool reSyncRoleAuth = false;
                                // If ModifiedDate is null the comparison is false and the
                                // per-authorization check runs. Example: user changed 10:00, last
                                // sync 09:00 gives a resync.
                                if (ModifiedDate > login.LastRoleSyncDate)
                                {
                                    reSyncRoleAuth = true;
                                }
                                else
                                {
                                    // Otherwise a resync happens only if some role-authorization
                                    // row for this user was created or modified after the last
                                    // sync.
                                    reSyncRoleAuth = _repo.GetRoleAuthorizationByUser(appUser.UserName, login.TenantCode).Where(x => ((x.ModifiedOn != null ? x.ModifiedOn : x.CreatedOn) > login.LastRoleSyncDate)).Count() > 0;
                                }
                                if (reSyncRoleAuth)
                                {
                                    // When a resync is needed, the full authorization list for the
                                    // user's role is returned, built from this manager's
                                    // repositories.
                                    RoleAuthorizationManager roleAuthorizationManager = new RoleAuthorizationManager(this._repoRoleAuth, this._repoRoleMenu, this._role);
                                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                                    parameters.Add("TenantCode", login.TenantCode);
                                    parameters.Add("RoleId", appUser.RoleId.ToString());
                                    appUser.RoleAuthorizations = roleAuthorizationManager.GetRoleAuthorizations(parameters);
                                  }

                            }

                            if (login.LastConfigSyncDate != null)
                            {
                                // Counts configuration rows created or modified after the last
                                // sync; ModifiedOn is used when set, otherwise CreatedOn.
                                int changedConfigCount = ApplicationConfigs.Where(x => ((x.ModifiedOn != null ? x.ModifiedOn : x.CreatedOn) > login.LastConfigSyncDate)).Count();
                                List<ServiceOrder> serviceOrders = new List<ServiceOrder>();
                                // If anything changed, every visible configuration is sent, not
                                // only the changed rows. If nothing changed, both lists assigned
                                // below are empty.
                                if (changedConfigCount > 0) // Check if any Application Configuratation have changed since the last sync
                                {
                                    List<MstApplicationConfiguration> visibleConfigs = ApplicationConfigs.Where(x => x.IsVisible == true).ToList();
                                    List<Company> employeeCompany = _repo.GetCompanyByUser(appUser.UserId, login.TenantCode);
                                    List<MstNotifFunctionalPoint> lstFuncPointsOfWO = new List<MstNotifFunctionalPoint>();
                                    // Work-order functional points, used to resolve the ActivityNo
                                    // of each service-order entry.
                                    lstFuncPointsOfWO = _repo.GetActions(Convert.ToInt16(Module.WO));
                                    foreach (var item in visibleConfigs)
                                    {
                                        ApplicationConfiguration appConfig = new ApplicationConfiguration();
                                        appConfig.ConfigurationId = item.ConfigurationId;
                                        appConfig.Key = item.Key;
                                        // RentReadyUpdateActivity is sent as an ERP activity id
                                        // rather than its stored text. "CurrentInspectionActivity"
                                        // maps to the CurrentInspection point, and any other value
                                        // maps to EndInspection.
                                        if (item.Key == "RentReadyUpdateActivity")
                                        {
                                            IEnumerable<MstNotifFunctionalPoint> lstFuncPoints = _repo.GetActions(Convert.ToInt16(Module.WO));
                                            if (item.Value == "CurrentInspectionActivity")
                                            {
                                                appConfig.Value = Convert.ToString(lstFuncPoints.Where(m => m.FunctionalPointNo == Convert.ToInt32(OMEnums.ActionTypes.CurrentInspection)).Select(a => a.ErpActivityId).FirstOrDefault());
                                            }
                                            else
                                            {
                                                appConfig.Value = Convert.ToString(lstFuncPoints.Where(m => m.FunctionalPointNo == Convert.ToInt32(OMEnums.ActionTypes.EndInspection)).Select(a => a.ErpActivityId).FirstOrDefault());
                                            }
                                        }
                                        else
                                        {
                                            appConfig.Value = item.Value;
                                        }
                                        appConfig.Description = item.Description;
                                        appConfig.GroupName = item.GroupName;
                                        appConfig.IsEETSettings = item.IsEETSettings;
                                        appConfig.OrderSequence = item.OrderSequence;
                                      
                                        appConfig.CreatedBy = item.CreatedBy;
                                        appConfig.CreatedOn = item.CreatedOn;
                                        appConfig.ModifiedBy = item.ModifiedBy;
                                        appConfig.ModifiedOn = item.ModifiedOn;
                                        // A key such as "C01_Repair_ChargeableJobCodeId" gives
                                        // Company "C01" and ActivityName "Repair". An entry is
                                        // added only if C01 is one of the user's companies and
                                        // that pair is not already listed. ActivityNo is the
                                        // functional point whose description, lowercased with
                                        // spaces removed, equals "repair", else 0.
                                        if (item.Key.ToLower().Contains("chargeablejobcodeid"))
                                        {
                                            int SOCompanyIndex = employeeCompany.FindIndex(x => x.CompanyId == item.Key.Substring(0, item.Key.IndexOf('_')));
                                            string[] arrValue = item.Key.Split("_");
                                            if (SOCompanyIndex >= 0 && serviceOrders.FindIndex(x => (x.ActivityName == arrValue[1] && x.Company == arrValue[0])) < 0)
                                            {
                                                ServiceOrder serviceOrder = new ServiceOrder();
                                                serviceOrder.Company = arrValue[0];
                                                serviceOrder.ActivityName = arrValue[1];
                                                serviceOrder.ActivityNo = (lstFuncPointsOfWO.Where(a => (a.FunctionalPointDescription.ToLower().Replace(" ", "") == (arrValue[1].ToLower())))).FirstOrDefault()?.FunctionalPointNo ?? 0;
                                                serviceOrder.IsAuthorized = true;
                                                serviceOrders.Add(serviceOrder);
                                            }
                                        }
                                        else if (item.Key.ToLower().Contains("defaultsearch"))
                                        {
                                            // For default-search keys, the active enum rows with
                                            // the same key are attached as JSON, in DisplayOrder
                                            // order.
                                            appConfig.EnumData = JsonConvert.SerializeObject(_repoEnumData.GetWithFilter(login.TenantCode, a => a.IsActive == true && a.Key == item.Key).OrderBy(a => a.DisplayOrder).ToList());

                                        }
                                        // Every visible configuration is added, including the
                                        // service-order keys handled above.
                                        ApplicationConfig.Add(appConfig);
                                    }


                                }


                                appUser.ApplicationConfigurations = ApplicationConfig;
                                appUser.SOAuthorization = serviceOrders;
                            }
                            if (login.LastLocalizeSyncDate != null)
                            {
                                // Local localization rows count as changed if created or modified
                                // after the client's last localization sync.
                                bool IsLocalizationModified = localizations.Where(x => x.CreatedOn > login.LastLocalizeSyncDate || x.ModifiedOn > login.LastLocalizeSyncDate).ToList().Count > 0;
                                // The eForms tenant and base URL come from configuration, and the
                                // request below asks that service for its own changes.
                                string eFormsTenantCode = ApplicationConfigs.SingleOrDefault(x => x.Key.Trim() == "eFormsTenantCode").Value;
                                string eFormsBaseUrl = ApplicationConfigs.SingleOrDefault(x => x.Key.Trim() == "eFormsBaseUrl").Value;
                              


                                // The request body carries the last sync date, the eForms tenant
                                // code and the user's trimmed culture.
                                Dictionary<string, object> parameters = new Dictionary<string, object>()
                                {
                                    {"LastSyncDate",login.LastLocalizeSyncDate },
                                    {"TenantCode",eFormsTenantCode },
                                    {"LanguageCode",user.Culture.Trim() }
                                };
                                // The Localization/GetLocalizationData endpoint on the eForms base
                                // address is called with an empty JWT value.
                                Dictionary<string, string> apiParameters = new Dictionary<string, string>()
                                {
                                    {"eFormsSendNotifEndpoint","Localization/GetLocalizationData" },
                                     {"eFormsBaseAddress",eFormsBaseUrl },
                                    {"eFormsJWTToken",string.Empty },
                                };
                                List<Localization> localization = new();
                                // Any returned row counts as a change. IsLocalizationSync is true
                                // when either the local or the eForms localization changed since
                                // the last sync.
                                bool IsFormLocalizationModified = JsonConvert.DeserializeObject<List<Localization>>(RestClientAPI.MakeFormsRequestPost(JsonConvert.SerializeObject(parameters), apiParameters)).Count > 0;
                                appUser.IsLocalizationSync = (IsLocalizationModified || IsFormLocalizationModified) ? true : false;
                            }
                        }
                    }
                    }
                    // Null when no candidate was found, LDAP failed, the password did not match,
                    // or a password was required but empty.
                    return appUser;
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
}
