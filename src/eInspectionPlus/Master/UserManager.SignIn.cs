/*
 * Signs a user in to one tenant: it reads the tenant's app configuration, picks Azure AD, LDAP or
 * database sign-in from those settings, and finds the matching user record. It then confirms the
 * credential with an OTP, an LDAP lookup, an Azure token check or a query on the encrypted
 * password. If the record survives, ValidateUser builds a User with role, default company and
 * service center, JWT, profile image, localized mobile menus and sync flags, and stamps the
 * record's last activity. ValidateOTP and ValidateAzureJwtToken are the helpers it calls for the
 * OTP and Azure paths; each returns a failure value instead of throwing when the check fails. A
 * null result means no user was found or the credential failed.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Model.Records;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using static eInspectionPlus.Common.CommonManager;

namespace eInspectionPlus.Master
{
    public partial class UserManager
    {
        #region Check User Valid
        /// <summary>
        /// Returns the signed-in User, or null when no record matches or the credential fails.
        /// login.TenantCode selects the database context for every query, and exceptions from the
        /// lookups are rethrown.
        /// </summary>
        public User ValidateUser(Login login, IOptions<DefaultSetting> defaultSetting)
        {
            try
            {
                LocalRepository localRepo = new LocalRepository(cs.SetContext(login.TenantCode));

                var getAllAppConfigDetails = localRepo.GetAllAppConfigDetails(login.TenantCode, string.Empty);
                // Each config key is expected once, because SingleOrDefault throws when a key
                // appears more than once.
                var isLDAPEnabled = getAllAppConfigDetails.SingleOrDefault(x => x.Key.Trim() == "EnableADAuthentication").Value;
                // Both key and value are lowered, so a stored "UserPrincipalName" still matches
                // the later "userprincipalname" checks.
                var ADLoginMethod = getAllAppConfigDetails.SingleOrDefault(x => x.Key.ToLower().Trim() == "validationtype").Value.ToLower();
                var isEnableAzureADAuthentication = Convert.ToString(getAllAppConfigDetails.Where(x => x.Key == "EnableAzureADAuthentication").FirstOrDefault().Value);

                System.Linq.Expressions.Expression<Func<MstUser, bool>> where = c => true;
                // PredicateBuilder.True starts from an always-true expression so each And only
                // narrows it; the same predicate is extended again with the password clause in the
                // database branch.
                System.Linq.Expressions.Expression<Func<MstUser, bool>> predicate = PredicateBuilder.True<MstUser>();

                // The Azure filter applies only when the flag is exactly "true" and a token was
                // sent; it matches non-deleted Azure users by user name or principal name, so
                // either can be typed at sign-in.
                if (isEnableAzureADAuthentication == "true" && login.azureAdToken != null)
                {
                    predicate = predicate.And(d => d.IsDelete == false && d.IsAzureADUser != null && d.IsAzureADUser == true && (d.UserName == login.UserName || d.PrincipalName == login.UserName));
                }
                else if (isLDAPEnabled == "true" || isLDAPEnabled == "1")
                {
                    // In principal-name mode only AD users whose PrincipalName equals the input
                    // match; in every other LDAP mode the filter is by UserName alone.
                    if (getAllAppConfigDetails.SingleOrDefault(x => x.Key.ToLower().Trim() == "validationtype").Value.ToLower() == "userprincipalname")
                    {
                        predicate = predicate.And(d => d.IsDelete == false && d.IsADUser == true && d.PrincipalName == login.UserName);
                    }
                    else
                        predicate = predicate.And(d => d.IsDelete == false && d.UserName == login.UserName);

                }
                else
                {
                    predicate = predicate.And(d => d.IsDelete == false && d.UserName == login.UserName);
                }
                where = predicate;

                IEnumerable<MstUser> list = null;
                User user = null;
                list = this._repoUser.GetWithFilter(login.TenantCode, where);
                string isSuperAdmin = "false";

                MstUser mstUser = null;
                if (list != null)
                {
                    mstUser = list.FirstOrDefault();
                    if (mstUser != null)
                    {
                        // The super-admin flag is read only when the stored UserName equals the
                        // input exactly, case included, so signing in by principal name leaves
                        // isSuperAdmin "false". Convert.ToString of true gives "True", which is
                        // mapped to "true".
                        if ((Convert.ToString(mstUser.UserName).Equals(login.UserName)))
                        {
                            isSuperAdmin = (Convert.ToString(mstUser.IsSuperAdmin) == "True") ? "true" : "false";
                        }
                    }
                }

                if (mstUser != null)


                {
                    // Defaults to now and is replaced by the record's ModifiedOn, or CreatedOn for
                    // a never-modified user; the value later decides whether role data must be
                    // resynced.
                    DateTime mstUserLastActDate = DateTime.UtcNow;
                    //Checking the login is in which mode i.e. - AD, Azure, DB

                    if (login.OTP == null)
                    {
                        DateTime? mstUserLastActDateWithAd = list.Select(x =>
                        {
                            return x.ModifiedOn.HasValue ? x.ModifiedOn : x.CreatedOn;
                        }).FirstOrDefault();

                        if (mstUserLastActDateWithAd != null)
                        {
                            mstUserLastActDateWithAd = list.Select(x =>
                            {
                                return x.ModifiedOn.HasValue ? x.ModifiedOn : x.CreatedOn;
                            }).FirstOrDefault();
                            if (mstUserLastActDateWithAd.ToString() != "")
                            {
                                mstUserLastActDateWithAd = list.Select(x =>
                                {
                                    return x.ModifiedOn.HasValue ? x.ModifiedOn : x.CreatedOn;
                                }).FirstOrDefault();
                                mstUserLastActDate = mstUserLastActDateWithAd.Value;
                            }
                        }

                        // FirstOrDefault yields 0 when no row matches, and a 0 here keeps the LDAP
                        // branch from running.
                        int UserId;
                        if ((isLDAPEnabled == "true" || isLDAPEnabled == "1") && ADLoginMethod == "userprincipalname")
                        {
                            UserId = list.Where(x =>  x.PrincipalName.Equals(login.UserName)).Select(x => x.UserId).FirstOrDefault();
                        }
                        else
                        {
                            // Outside principal-name mode the input may be the employee code or
                            // the user name, compared without case.
                            UserId = list.Where(x =>( x.EmployeeCode.ToLower().Equals(login.UserName.ToLower()) || x.UserName.ToLower().Equals(login.UserName.ToLower()) ) ).Select(x => x.UserId).FirstOrDefault();
                        }

                        // Super admins skip LDAP and Azure checks and fall through to the
                        // stored-password query. An LDAP-enabled tenant with UserId 0 also falls
                        // to the later branches.
                        if ((isLDAPEnabled == "true" || isLDAPEnabled == "1") && UserId != 0 && (isSuperAdmin ?? "false").ToLower() != "true")
                        {
                            #region AD Login existence
                            try
                            {
                                //LDAP active directory
                                LDAPManager ldapManager = new LDAPManager();
                                var ADLDAPPath = getAllAppConfigDetails.SingleOrDefault(x => x.Key.Trim() == "ADLDAPPath");
                                ldapManager.ldapPath = ADLDAPPath.Value;
                                ldapManager.userName = CommonManager.RemoveInvalidChar(login.UserName);
                                ldapManager.password = login.Password;

                                // getLDAPUser receives the candidate list and the login method and
                                // returns the list to keep; any exception during the directory
                                // check is treated as a failed sign-in by clearing the list.
                                list = ldapManager.getLDAPUser(list, ADLoginMethod);
                            }
                            catch (System.Exception ex)
                            {
                                list = null;

                            }
                            #endregion
                        }
                        else if (isEnableAzureADAuthentication.ToLower() == "true" && (isSuperAdmin ?? "false").ToLower() != "true")
                        {
                            #region Azure AD Login existence

                            string FetchedUsername = string.Empty;

                            // A null token means validation failed for any reason, including
                            // signature, issuer, audience or expiry.
                            SecurityToken securityToken = ValidateAzureJwtToken(login);
                            if (securityToken != null)
                            {
                                // The Payload indexer throws if the token has no
                                // preferred_username claim, and that exception reaches the outer
                                // rethrow.
                                FetchedUsername = ((JwtSecurityToken)securityToken).Payload["preferred_username"].ToString();
                                bool tokenMatchesUser = string.Equals(FetchedUsername, mstUser.UserName, StringComparison.OrdinalIgnoreCase)
                                    || string.Equals(FetchedUsername, mstUser.PrincipalName, StringComparison.OrdinalIgnoreCase);
                                if (!tokenMatchesUser || (login.UserName.ToLower() != mstUser.UserName.ToLower() && login.UserName.ToLower() != FetchedUsername.ToLower()))
                                {
                                    list = null;
                                }
                            }
                            else
                            {
                                list = null;
                            }
                            #endregion
                        }
                        else
                        {
                            #region DB login Existence
                            // login.Password is replaced in place with its encrypted form, and the
                            // equality clause is added to the earlier filter, so the second query
                            // returns the record only when the encrypted values match. An empty
                            // result leaves user null.
                            GeneratePassword objPassword = new GeneratePassword();
                            login.Password = objPassword.Encrypt(login.Password);
                            predicate = predicate.And(d => d.Password == login.Password);
                            where = predicate;
                            list = this._repoUser.GetWithFilter(login.TenantCode, where);
                            #endregion
                        }
                    }
                    else
                    {
                        // The OTP path confirms identity from the OTP history alone.
                        if (!ValidateOTP(login))
                            list = null;
                    }

                    #region Load Data from DB

                    CommonManager commonManager = new CommonManager();
                    Dictionary<string, string> parameterValues = new Dictionary<string, string>();
                    // A null list means a failed check; an empty list runs no iterations; both
                    // return null.
                    if (list != null)
                    {
                        LocalizationManager localizationManager = new LocalizationManager();
                        List<Localization> localizations = new List<Localization>();
                        foreach (MstUser item in list)
                        {
                            // The user's Culture picks the localization set used later for menu
                            // titles.
                            localizations = localizationManager.GetLocalization(item.Culture.Trim(), login.TenantCode);


                            var RoleListByRoleId = localRepo.GetRoleOnlyById(item.RoleId, login.TenantCode);
                            var CompanyAndServiceCenterDefault = localRepo.GetbyParameters(item.UserId, login.TenantCode);

                            var EmployeeImgPath = localRepo.GetEmpImg(login.TenantCode, item.EmployeeCode);

                            String EmployeeImgStringPath = String.Empty;
                            Byte[] EmployeeImgBinary = null;
                            // Only the first image row is used for both path and binary data.
                            if (EmployeeImgPath != null && EmployeeImgPath.Count > 0)
                            {
                                EmployeeImgStringPath = EmployeeImgPath.FirstOrDefault()?.UserImgPath;
                                EmployeeImgBinary = EmployeeImgPath.FirstOrDefault()?.UserImgData;
                            }

                            if (item.UserName != null)
                            {
                                // FindSystemTimeZoneById throws for a TimeZone id unknown to the
                                // host, and the abbreviation is the standard one for the user's
                                // culture.
                                user = new User
                                {
                                    UserId = item.UserId,
                                    UserName = item.UserName,
                                    PrincipalName = item.PrincipalName,
                                    EmployeeCode = item.EmployeeCode,
                                    EmployeeName = item.EmployeeName,
                                    RoleId = item.RoleId,
                                    Culture = item.Culture,
                                    TimeZone = item.TimeZone,
                                    ShortTimeZone = TimeZoneNames.TZNames.GetAbbreviationsForTimeZone(TimeZoneInfo.FindSystemTimeZoneById(item.TimeZone).Id, item.Culture).Standard,
                                    TenantCode = login.TenantCode,
                                    Email = item.Email,
                                    LastActivityDate = item.LastActivityDate,
                                    IsActive = item.IsActive,
                                    RoleName = RoleListByRoleId.RoleName,
                                    UserImgPath = EmployeeImgStringPath,
                                    UserImgData = EmployeeImgBinary,
                                    IsSuperAdmin = item.IsSuperAdmin,
                                    DefaultMenu = item.DefaultMenu,
                                    ShowIntroScreen = item.ShowIntro

                                };
                                if (CompanyAndServiceCenterDefault == null)
                                {
                                    user.DefaultCompany = "";
                                    user.DefaultServCenter = "";
                                    user.DefaultServCenterDesc = "";
                                }
                                else
                                {
                                    parameterValues.Add("Company", CompanyAndServiceCenterDefault.DefaultCompany);
                                    parameterValues.Add("TenantCode", login.TenantCode);
                                    // The service center code is wrapped in single quotes, so
                                    // "SC01" is sent as "'SC01'"; the description is taken from
                                    // the first row returned.
                                    parameterValues.Add("ServiceCenterList", "'" + CompanyAndServiceCenterDefault.DefaultServiceCenter + "'");
                                    var serviceCenterData = commonManager.GetServiceCenterList(parameterValues);

                                    user.DefaultCompany = CompanyAndServiceCenterDefault.DefaultCompany;
                                    user.DefaultServCenter = CompanyAndServiceCenterDefault.DefaultServiceCenter;
                                    user.DefaultServCenterDesc = serviceCenterData[0].ServCntrDesc;
                                }

                                // The JWT is built from the finished user object, after the
                                // default company and service center are set.
                                user.JwtToken = GenerateJwtToken(user, defaultSetting, null);

                                user.ProfileImage = GetProfileImage(getAllAppConfigDetails.SingleOrDefault(x => x.Key.Trim() == "WebAPIBase").Value, getAllAppConfigDetails.SingleOrDefault(x => x.Key.Trim() == "RootPath").Value, user.EmployeeCode, user.UserId.ToString(), login.TenantCode);

                                // The stamp is written after the User was copied, so the returned
                                // user carries the previous LastActivityDate while the database
                                // gets the current time.
                                item.LastActivityDate = DateTime.UtcNow;
                                this._repoUser.Update(item, item.UserId, login.TenantCode);
                            }

                            user.AppMenus = new List<MobileAppMenu>();

                            // Menus are filtered by role and four feature flags. Each title is the
                            // localized value whose ResourceKey matches MenuCode, ignoring case
                            // and surrounding spaces, falling back to MenuDescription.
                            user.AppMenus = localRepo.getMenusForMobile(user.RoleId, login.TenantCode,
                                getAllAppConfigDetails.SingleOrDefault(x => x.Key.Trim() == "IsOfflineFeatureEnabled").Value,
                                 getAllAppConfigDetails.SingleOrDefault(x => x.Key.Trim() == "IsRFIDAvailable").Value,
                                 getAllAppConfigDetails.SingleOrDefault(x => x.Key.Trim() == "EnableCycleCount").Value,
                                 getAllAppConfigDetails.SingleOrDefault(x => x.Key.Trim() == "EnableAddEquipment").Value).Select(x =>
                                    {
                                        return new MobileAppMenu
                                        {
                                            Title = localizations.Where(y => y.ResourceKey.Trim().ToLower() == x.MenuCode.Trim().ToLower()).Select(y => y.ResourceValue).FirstOrDefault() ?? x.MenuDescription,
                                            Type = x.MenuType,
                                            ActiveImage = x.ActiveImage,
                                            InactiveImage = x.InactiveImage

                                        };
                                    }).ToList();
                            if (login.LastConfigSyncDate.HasValue)
                            {
                                // True when any config row changed after the client's last sync or
                                // has no timestamp; a client that sends no sync date leaves the
                                // flag unset.
                                user.SyncConfigSettings = getAllAppConfigDetails.Where(x => x.RecLastUpdatedOn > login.LastConfigSyncDate || x.RecLastUpdatedOn.HasValue == false).Count() > 0 ? true : false;
                            }

                            if (login.LastRoleSyncDate.HasValue)
                            {
                                // A user record changed after the last role sync forces a resync.
                                // Otherwise the user's role authorization rows are checked the
                                // same way as the config rows.
                                if (mstUserLastActDate > login.LastRoleSyncDate.GetValueOrDefault())
                                {
                                    user.SyncRoleAuthorization = true;
                                }
                                else
                                {
                                    user.SyncRoleAuthorization = localRepo.GetRoleAuthorizationByUser(user.UserName, login.TenantCode).Where(x => x.RecLastUpdatedOn > login.LastRoleSyncDate || x.RecLastUpdatedOn.HasValue == false).Count() > 0 ? true : false;
                                }
                            }

                        }
                    }
                    #endregion

                    return user;

                }
                else
                {
                    return user;
                }

            }
            catch (Exception ex)
            {
                // Rethrows with the original stack so callers see the repository or lookup
                // failure.
                throw;
            }
        }

        /// <summary>
        /// Returns true only when a matching OTP record exists and is younger than the tenant's
        /// OTPExpireMins. A missing record or setting yields false.
        /// </summary>
        public bool ValidateOTP(Login login)
        {
            bool blnResult = false;
            try
            {
                LocalRepository localRepo = new LocalRepository(cs.SetContext(login.TenantCode));
                GeneratePassword objPassword = new GeneratePassword();

                // Email and OTP are encrypted before lookup because the stored values are compared
                // in encrypted form. The user detail id, or 0 when none is found, narrows the
                // history query.
                var otpUserDetails = localRepo.GetOTPUserByEmail(login.UserName, objPassword.Encrypt(login.Email), login.TenantCode).FirstOrDefault();
                var OTPHistoryData = localRepo.GetOTPUserByEmailAndOTP(objPassword.Encrypt(login.Email), objPassword.Encrypt(login.OTP.Trim()), login.TenantCode, otpUserDetails?.OTPUserDetailId ?? 0);
                if (OTPHistoryData != null)
                {
                    var otpExpirySetting = localRepo.GetAppConfigDetails("OTPExpireMins", login.TenantCode, login.Email);
                    if (otpExpirySetting != null)
                    {
                        // With OTPExpireMins 5 the limit is 300 seconds: an OTP issued 299 seconds
                        // ago passes and one issued 300 seconds ago fails.
                        if ((DateTime.UtcNow - Convert.ToDateTime(OTPHistoryData.CreatedOn)).TotalSeconds < (Convert.ToDouble(otpExpirySetting.Value) * 60))
                        {
                            blnResult = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return blnResult;
        }


        /// <summary>
        /// Returns the validated token, or null when configuration lookup, metadata retrieval or
        /// validation throws.
        /// </summary>
        public SecurityToken ValidateAzureJwtToken(Login login)
        {
            try
            {
                LocalRepository localRepo = new LocalRepository(cs.SetContext(login.TenantCode));
                AzureConfiguration azureConfiguration = localRepo.GetAzureADSetup(login.TenantCode, string.Empty);

                // Tenant and client ids are lowered before building the issuer and audience.
                string tenantId = azureConfiguration.TenantID.ToLower();
                string clinetId = azureConfiguration.ClientID.ToLower();
                string instance = localRepo.GetAppConfigDetails("AzureADInstance", login.TenantCode).Value;
                // The issuer is the configured instance followed by tenant id and "/v2.0", so an
                // instance "I/" and tenant "t" give "I/t/v2.0"; the instance must end with its own
                // separator.
                string issuer = string.Format(CultureInfo.InvariantCulture, instance + "{0}/v2.0", tenantId);
                var stsDiscoveryEndpoint = string.Format(CultureInfo.InvariantCulture, instance + "{0}/.well-known/openid-configuration", tenantId);
                // HTTPS is required for the metadata request only when the instance URL starts
                // with "https". A new ConfigurationManager is created on each call, so the signing
                // keys are fetched every time.
                var configManager = new Microsoft.IdentityModel.Protocols.ConfigurationManager<Microsoft.IdentityModel.Protocols.OpenIdConnect.OpenIdConnectConfiguration>(stsDiscoveryEndpoint, new Microsoft.IdentityModel.Protocols.OpenIdConnect.OpenIdConnectConfigurationRetriever(), new Microsoft.IdentityModel.Protocols.HttpDocumentRetriever { RequireHttps = instance.StartsWith("https") });
                // The async metadata fetch is waited on synchronously because this method is
                // synchronous.
                var config = configManager.GetConfigurationAsync().ConfigureAwait(false).GetAwaiter().GetResult();

                var tokenHandler = new JwtSecurityTokenHandler();
                var tokenValidationParameters = new TokenValidationParameters
                {
                    ValidAudience = clinetId,
                    ValidIssuer = issuer,
                    IssuerSigningKeys = config.SigningKeys,
                    ValidateLifetime = true
                };
                // ValidateToken throws on a bad signature, issuer, audience or an expired
                // lifetime, and the catch turns that into null.
                tokenHandler.ValidateToken(login.azureAdToken, tokenValidationParameters, out SecurityToken validatedToken);

                return validatedToken;
            }
            catch (Exception ex)
            {
                return null;
            }

        }
        #endregion
    }

}
