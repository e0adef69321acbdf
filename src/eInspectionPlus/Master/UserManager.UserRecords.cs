/*
 * Handles tenant-scoped user records: each method selects the tenant's data context through
 * cs.SetContext, reads or writes through a LocalRepository built on it or through _repoUser, and
 * maps between stored entities such as MstUser and the UserDetails, User and Login objects
 * returned to callers. Edit parses JSON strings from a dictionary, saves the user row, then
 * replaces the user's company and service-centre links by deleting them and adding them again.
 * Authenticate finds an account from a client id and secret, builds a User with role and default
 * company, attaches a JWT and records the login time. GetADEnvironment gathers login-screen
 * settings from application configuration keys. Most methods rethrow failures with a bare throw,
 * which keeps the original stack trace; TestConnection instead turns any failure into false.
 */
namespace eInspectionPlus.Master
{
    using eInspectionPlus.Common;
    using eInspectionPlus.Common.Extensions;
    using eInspectionPlus.Data.Common;
    using eInspectionPlus.Data.Local;
    using eInspectionPlus.Data.Local.Models;
    using eInspectionPlus.Model.Common;
    using eInspectionPlus.Model.Master;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Microsoft.Extensions.Options;
    using System.Net.NetworkInformation;
    using Newtonsoft.Json;
    using static System.Net.WebRequestMethods;
    using Azure.Core;
    public partial class UserManager
    {
        /// <summary>
        /// update user details
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public UserDetails Edit(Dictionary<string, object> dictionary)
        {
            try
            {
                // UserData and LstObject hold JSON text that is turned into a string and parsed
                // with Json.NET, so a missing key throws KeyNotFoundException before anything is
                // written.
                var objUser = Newtonsoft.Json.JsonConvert.DeserializeObject<UserDetails>(dictionary["UserData"].ToString());
                // Convert.ToString turns a null Shift value into an empty string instead of
                // throwing, so a payload with Shift set to null still saves.
                dynamic shift = Convert.ToString(dictionary["Shift"]);
                var LstObject = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Model.Master.CompanyServiceCentre>>(dictionary["LstObject"].ToString());

                // The tenant comes from the TenantCode inside the parsed user JSON, not from a
                // separate argument, so that field must be set in UserData.
                LocalRepository repoLocal = new LocalRepository(cs.SetContext(objUser.TenantCode));

                // UserName, EmployeeCode and Email are trimmed with no null check, so each must be
                // present in the payload; EmployeeName and the two Ixberia ids fall back to empty
                // strings. No password is set on this entity.
                var user = new MstUser
                {
                    UserId = objUser.UserId,
                    UserName = objUser.UserName.Trim(),
                    EmployeeCode = objUser.EmployeeCode.Trim(),
                    RoleId = objUser.RoleId,
                    Culture = objUser.Culture,
                    TimeZone = objUser.TimeZone,
                    TechnicianType = objUser.TechnicianType,
                    Email = objUser.Email.Trim(),
                    IsActive = objUser.IsActive,
                    //if need the password, please use the existing function of reset password.
                    IxberiaDistributerId = objUser.IxberiaDistributerId ?? string.Empty,
                    IxberiaUserId = objUser.IxberiaUserId ?? string.Empty,
                    MobileView = objUser.MobileView,
                    MobileDeviceToken = objUser.MobileDeviceToken,
                    MobileDeviceType = objUser.MobileDeviceType,
                    LastActivityDate = objUser.LastActivityDate,
                    ModifiedOn = DateTime.UtcNow,
                    ModifiedBy = objUser.ModifiedBy,
                    
                    Shift = shift,
                    EmpCompany = objUser.EmpCompany,
                    EmployeeName = objUser.EmployeeName?.Trim() ?? string.Empty,
                    DefaultMenu = objUser.DefaultMenu,
                    EditionID = objUser.EditionId
                };
                // InActiveDate is stamped in UTC only when the user is being deactivated; for an
                // active user the field is left at its default on this entity.
                if (!objUser.IsActive)
                {
                    user.InActiveDate = System.DateTime.UtcNow;
                }

                // The entity returned by the update replaces the local one, so the UserId used for
                // the link rows and copied back below is the one the repository gives back.
                user = repoLocal.UpdateUserDetails(user, objUser.TenantCode);
                // Links are deleted first and then rebuilt from LstObject, so the posted list is a
                // full replacement: an empty LstObject leaves the user with no company or
                // service-centre links.
                repoLocal.DeleteCompServiceCenterDetailsOfUser(user.UserId, objUser.TenantCode);
                // One entity instance is refilled and handed to the repository on each pass of the
                // loop below.
                MstCompanyAndServiceCenterDetail objServCenter = new MstCompanyAndServiceCenterDetail();
                foreach (var item in LstObject)
                {
                    objServCenter.UserId = user.UserId;
                    objServCenter.Company = item.Company;
                    objServCenter.ServiceCenter = item.ServiceCenter;
                    // Every link row gets the same default company and service centre from the
                    // user payload, and ModifiedOn comes from the payload rather than the UTC time
                    // used for the user row.
                    objServCenter.DefaultCompany = objUser.DefaultCompany;
                    objServCenter.DefaultServiceCenter = objUser.DefaultServCenter;

                    objServCenter.ModifiedBy = objUser.ModifiedBy;
                    objServCenter.ModifiedOn = objUser.ModifiedOn;
                    repoLocal.UpdateCompServiceCenterDetails(objServCenter, objUser.TenantCode);
                }
                
                // Values are copied back from the saved entity so the caller sees what was stored,
                // such as trimmed names, CreatedOn and CreatedBy; fields not copied, such as Shift
                // and EmployeeName, keep the values that were posted.
                objUser.UserId = user.UserId;
                objUser.UserName = user.UserName;
                objUser.EmployeeCode = user.EmployeeCode;
                objUser.RoleId = user.RoleId;
                objUser.Culture = user.Culture;
                objUser.TimeZone = user.TimeZone;
                objUser.TechnicianType = user.TechnicianType;
                objUser.Email = user.Email;
                objUser.IsActive = user.IsActive;
                objUser.IxberiaDistributerId = user.IxberiaDistributerId;
                objUser.IxberiaUserId = user.IxberiaUserId;
                objUser.MobileView = user.MobileView;
                objUser.MobileDeviceToken = user.MobileDeviceToken;
                objUser.MobileDeviceType = user.MobileDeviceType;
                objUser.LastActivityDate = user.LastActivityDate;
                objUser.CreatedOn = user.CreatedOn;
                objUser.CreatedBy = user.CreatedBy;
                objUser.ModifiedOn = user.ModifiedOn;
                objUser.ModifiedBy = user.ModifiedBy;
                objUser.IsSuperAdmin = user.IsSuperAdmin;
                return objUser;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// get Ixberia distributors
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public List<CSSIxberiaDistributor> GetIxberiaDistributors(string tenantCode)
        {
            try
            {
                // An empty list is returned, never null, when the repository gives null or no
                // rows.
                List<CSSIxberiaDistributor> lstCssDistributor = new List<CSSIxberiaDistributor>();
                UserDetails userDetails = new UserDetails();
                LocalRepository repoLocal = new LocalRepository(cs.SetContext(tenantCode));
                var lstIxberiaDistributors = repoLocal.GetIxberiaDistributors();
                if (lstIxberiaDistributors != null && lstIxberiaDistributors.Count() > 0)
                {
                    foreach (var item in lstIxberiaDistributors)
                    {
                        // Only the distributor id and name are carried over into each returned
                        // item.
                        CSSIxberiaDistributor objCssDistributor = new CSSIxberiaDistributor();
                        objCssDistributor.IxberiaDistributorId = item.IxberiaDistributorId;
                        objCssDistributor.Distributor = item.Distributor;
                        lstCssDistributor.Add(objCssDistributor);
                    }
                }
                return lstCssDistributor;
            }
            catch (Exception)
            {

                throw;
            }
        }
        public void DeleteUser(int userId, string tenantCode, string deleteDate)
        {
            try
            {
                LocalRepository repoLocal = new LocalRepository(cs.SetContext(tenantCode));
                // deleteDate is passed through as a string; how it is read, and whether the row is
                // removed or flagged, is left to the repository.
                repoLocal.DeleteUser(userId, tenantCode,deleteDate);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public UserDetails GetUserById(int userId, string tenantCode)
        {
            try
            {
                MstUser mstuser = new MstUser();
                // The MstUser created just above is replaced at once by the repository result,
                // which may be null.
                mstuser =  _repoUser.GetbyId(userId, tenantCode);
                User user = new User();
                UserDetails userDetails = new UserDetails();
                // When no user matches, an empty UserDetails is returned instead of null, with
                // UserId left at 0 and no company or culture lists.
                if (mstuser != null)
                {
                    userDetails.UserId = mstuser.UserId;
                    userDetails.UserName = mstuser.UserName;
                    userDetails.PrincipalName = mstuser.PrincipalName;
                    userDetails.EmployeeCode = mstuser.EmployeeCode;
                    userDetails.EmployeeName = mstuser.EmployeeName;
                    userDetails.RoleId = mstuser.RoleId;
                    userDetails.Culture = mstuser.Culture;
                    userDetails.TimeZone = mstuser.TimeZone;
                    userDetails.EmpCompany = mstuser.EmpCompany;
                    userDetails.TechnicianType = mstuser.TechnicianType;
                    userDetails.Email = mstuser.Email;
                    userDetails.IsActive = mstuser.IsActive;
                    userDetails.IxberiaDistributerId = mstuser.IxberiaDistributerId;
                    userDetails.IxberiaUserId = mstuser.IxberiaUserId;
                    userDetails.MobileView = mstuser.MobileView;
                    userDetails.MobileDeviceToken = mstuser.MobileDeviceToken;
                    userDetails.MobileDeviceType = mstuser.MobileDeviceType;
                    userDetails.LastActivityDate = mstuser.LastActivityDate;
                    userDetails.CreatedOn = mstuser.CreatedOn;
                    userDetails.CreatedBy = mstuser.CreatedBy;
                    userDetails.ModifiedOn = mstuser.ModifiedOn;
                    userDetails.ModifiedBy = mstuser.ModifiedBy;
                    userDetails.Shift = mstuser.Shift;
                    userDetails.DefaultMenu = mstuser.DefaultMenu;
                    userDetails.EditionId = mstuser.EditionID;
                    userDetails.IsSuperAdmin = mstuser.IsSuperAdmin;
                    // The link list stays empty when the user has none, so listComServCentr is
                    // never null for a found user.
                    List<ComServCentr> lstObject = new List<ComServCentr>();
                    LocalRepository repoLocal = new LocalRepository(cs.SetContext(tenantCode));
                    var lstComServ = repoLocal.GetComServByUser(mstuser.UserId, tenantCode);
                    if (lstComServ != null && lstComServ.Count() > 0)
                    {
                        foreach (var item in lstComServ)
                        {
                            ComServCentr comServCentr = new ComServCentr
                            {
                                Company = item.Company,
                                ServiceCenter = item.ServiceCenter,
                                DefaultCompany = item.DefaultCompany,
                                DefaultServiceCenter = item.DefaultServiceCenter
                            };
                            lstObject.Add(comServCentr);
                        }
                    }
                    userDetails.listComServCentr = lstObject;

                    // The full culture list from the repository, not limited to this user, is
                    // attached with the user details.
                    var cultures = new List<Culture>();
                    var culturedata = repoLocal.GetCulture();
                    if (culturedata != null && culturedata.Count() > 0)
                    {
                        foreach (var item in culturedata)
                        {
                            Culture culture = new Culture
                            {
                                CultureCode = item.CultureCode,
                                CultureDesc = item.CultureDesc
                            };
                            cultures.Add(culture);
                        }
                    }
                    userDetails.ListCulture = cultures;
                }
                return userDetails;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// GET AD ENvironemnt Code
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public Login GetADEnvironment(string tenantCode)
        {
            try
            {
                Login login = new Login();
                LocalRepository repoLocal = new LocalRepository(cs.SetContext(tenantCode));
                // Convert.ToBoolean on a string accepts True or False in any letter case and
                // throws FormatException for other text; a null value gives false.
                login.ADEnabled = Convert.ToBoolean(repoLocal.GetAppConfigDetails("EnableADAuthentication", tenantCode).Value);
                login.Environment = repoLocal.GetAppConfigDetails("EnvironmentCode", tenantCode).Value;
                login.ValidationType = repoLocal.GetAppConfigDetails("ValidationType", tenantCode).Value;

                // The logo configuration value is not a path itself but the key used to look up an
                // application image record.
                MstApplicationConfiguration objApplicationConfiguration = repoLocal.GetAppConfigDetails("eInspectionLogoPath", tenantCode);
                // Three cases set AppImage, each as WebAPIBase +
                // "api/Equipment/GetThumbnailByLink?filePath=" + ThumbLocalUrl + a file path: a
                // configured logo whose image record has a non-empty path uses that path; a
                // missing image record or an empty path, or an empty logo setting, use the default
                // intro image.
                if (objApplicationConfiguration.Value != null && objApplicationConfiguration.Value != "") {
                    var mstApplicationImages = repoLocal.GetAppImageDetails(objApplicationConfiguration.Value, tenantCode);
                    // Only an empty ImagePath selects the default; a null one passes this test and
                    // is concatenated as nothing, so the URL ends at ThumbLocalUrl.
                    if (mstApplicationImages != null && mstApplicationImages.ImagePath != "")                    {
                        login.AppImage = repoLocal.GetAppConfigDetails("WebAPIBase", tenantCode).Value + "api/Equipment/GetThumbnailByLink?filePath=" + repoLocal.GetAppConfigDetails("ThumbLocalUrl", tenantCode).Value + mstApplicationImages.ImagePath;
                    }
                    else
                    {
                        login.AppImage = repoLocal.GetAppConfigDetails("WebAPIBase", tenantCode).Value + "api/Equipment/GetThumbnailByLink?filePath=" + repoLocal.GetAppConfigDetails("ThumbLocalUrl", tenantCode).Value + "\\ApplicationImages\\ic_intro_image1.png";
                    }
                }
                else
                {
                    login.AppImage = repoLocal.GetAppConfigDetails("WebAPIBase", tenantCode).Value + "api/Equipment/GetThumbnailByLink?filePath=" + repoLocal.GetAppConfigDetails("ThumbLocalUrl", tenantCode).Value + "\\ApplicationImages\\ic_intro_image1.png";
                }
                // The modified date comes from the logo configuration row, falling back to local
                // DateTime.Now, not UTC, when that row has none.
                login.AppImageModifiedDate = objApplicationConfiguration.ModifiedOn.HasValue ? objApplicationConfiguration.ModifiedOn.Value : DateTime.Now;
                login.AndroidVersionCode = repoLocal.GetAppConfigDetails("AndroidVersionCode", tenantCode).Value;
                login.Version = repoLocal.GetAppConfigDetails("Version", tenantCode).Value;
                login.VersionCode = repoLocal.GetAppConfigDetails("VersionCode", tenantCode).Value;

                // The same setting is read twice: once as a boolean here and once lowercased and
                // compared to "true" below to decide whether the Azure configuration is loaded.
                login.IsAzureAD = Convert.ToBoolean(repoLocal.GetAppConfigDetails("EnableAzureADAuthentication", tenantCode).Value);

                //to get azure configuration
                if (repoLocal.GetAppConfigDetails("EnableAzureADAuthentication", tenantCode).Value.ToLower() == "true")
                {
                    //calling Azure configuration manager
                    fentaZo.Master.AzureADConfigurationManager azManager = new fentaZo.Master.AzureADConfigurationManager();
                    // An empty string is passed as the second argument; azureConfiguration stays
                    // unset when Azure AD is disabled.
                    login.azureConfiguration = azManager.GetAzureConfguration(tenantCode, string.Empty);
                }
                return login;
            }
            catch (Exception)
            {
                throw;
            }
        }
        public bool SetDeviceToken(int userId, string token, string deviceType, string tenantCode)
        {
            try
            {
                LocalRepository repoLocal = new LocalRepository(cs.SetContext(tenantCode));
                var updatedResult = repoLocal.UpdateDeviceToken(userId, token, deviceType, tenantCode);
                // Any non-null result from the repository counts as success; null is reported as
                // false rather than as an exception.
                if (updatedResult == null)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }
        public List<User> GetUserNames(Dictionary<string, string> dictionary)
        {
            try
            {
                List<User> users = new List<User>();
                UserDetails objUserDetails = new UserDetails();
                LocalRepository repoLocal = new LocalRepository(cs.SetContext(dictionary["TenantCode"]));
                // The tenant's EnableADAuthentication flag is passed to the prefix search, so the
                // same prefix may give different matches depending on that setting.
                var isAdEnabled =Convert.ToBoolean(repoLocal.GetAppConfigDetails("EnableADAuthentication", dictionary["TenantCode"]).Value);
                var userNames = repoLocal.GetUserNameByPrefix(dictionary["Prefix"], isAdEnabled);
                // Only UserId and UserName are exposed; an empty list is returned when nothing
                // matches.
                if (userNames != null && userNames.Count() > 0)
                {
                    foreach (var item in userNames)
                    {
                        User user = new User();
                        user.UserId = item.UserId;
                        user.UserName = item.UserName;
                        users.Add(user);
                    }
                }
                return users;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// validate user credentials and generate jwt token
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public User Authenticate(Dictionary<string, string> dictionary, IOptions<DefaultSetting> defaultSetting)
        {
            try
            {
                Login _login = new Login();
                // The client id and secret from the request select the authorized account; only
                // the first match is used, and no match returns null at once.
                var AuthenticateUser = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString())).GetAuthrizedUser(dictionary["ClientId"], dictionary["ClientSecretKey"], dictionary["TenantCode"].ToString());
                GeneratePassword _generatePassword = new GeneratePassword();
                if (AuthenticateUser.FirstOrDefault() == null)
                    return null;
                _login.UserName = AuthenticateUser.FirstOrDefault().UserName;
                _login.Password = _generatePassword.Decrypt(AuthenticateUser.FirstOrDefault().Password);
                _login.TenantCode = dictionary["TenantCode"].ToString();

                Expression<Func<MstUser, bool>> filterExpression = entity => true;
                // The starting expression is replaced here; the filter actually used matches rows
                // not marked deleted whose UserName equals the client's user name exactly.
                filterExpression = PredicateBuilder.True<MstUser>().And(entity => entity.IsDelete == false && entity.UserName == _login.UserName);
                LocalRepository repoLocal = new LocalRepository(cs.SetContext(_login.TenantCode));
                IEnumerable<MstUser> getUser = null;
                getUser = _repoUser.GetWithFilter(_login.TenantCode, filterExpression);
                User result = null;
                if (getUser != null)
                {
                    // If several rows match, each is processed and updated, and result ends up
                    // holding the last one.
                    foreach (var item in getUser)
                    {
                        MstRole mstRole = repoLocal.GetRoleOnlyById(item.RoleId, _login.TenantCode);
                        var companyAndServiceCenter = repoLocal.GetbyParameters(item.UserId, _login.TenantCode);
                        if (item.UserName != null)
                        {
                            result = new User
                            {
                                UserId = item.UserId,
                                UserName = item.UserName,
                                EmployeeCode = item.EmployeeCode,
                                RoleId = item.RoleId,
                                Culture = item.Culture,
                                TimeZone = item.TimeZone,
                                TenantCode = _login.TenantCode,
                                Email = item.Email,
                                LastActivityDate = item.LastActivityDate,
                                IsActive = item.IsActive,
                                RoleName = mstRole.RoleName
                            };                            
                            // When the user has no company and service-centre row, both defaults
                            // are empty strings rather than null.
                            if (companyAndServiceCenter == null)
                            {
                                result.DefaultCompany = "";
                                result.DefaultServCenter = "";
                            }
                            else
                            {
                                result.DefaultCompany = companyAndServiceCenter.DefaultCompany;
                                result.DefaultServCenter = companyAndServiceCenter.DefaultServiceCenter;
                            }
                            // The token is generated only after every field of result, including
                            // role name and defaults, has been filled.
                            result.JwtToken = GenerateJwtToken(result, defaultSetting);
                            // LastActivityDate is stamped after result was built, so the returned
                            // user carries the previous activity time while the stored row gets
                            // the current UTC time.
                            item.LastActivityDate = DateTime.UtcNow;
                            _repoUser.Update(item, item.UserId, _login.TenantCode);
                        }
                    }
                }
                return result;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Insert session login logout logs
        /// </summary>
        /// <param name="SessionData"></param>
        /// <returns></returns>
        public int InsertSessionData(UserSessionDetails SessionData)
        {
            try
            {
                string tenantCode = SessionData.TenantCode;

                LocalRepository repoLocal = new LocalRepository(cs.SetContext(tenantCode));
                TrnSessionLog sessionLogs = new TrnSessionLog();
                // Reason decides which fields are filled: an empty string records a login,
                // "logout" the logout fields, "sessionclosed" only the end time, and
                // "sessionkilled" fills both the login and logout groups. Any other reason leaves
                // only UserName set.
                if (SessionData.Reason == "" || SessionData.Reason == "sessionkilled")
                {
                    sessionLogs.LoginIpaddress = SessionData.LoginIPAddr;
                    // Start and end times are taken from UTC now at the moment of the call, not
                    // from the client.
                    sessionLogs.LoginStartTime = DateTime.UtcNow;
                    sessionLogs.LoginHostName = SessionData.LoginHostName;
                    sessionLogs.CookieHash = SessionData.CookieHash;
                    sessionLogs.UserName = SessionData.UserName;
                    sessionLogs.Reason = SessionData.Reason;
                    sessionLogs.BrowserDetails = SessionData.BrowserDetails;
                    sessionLogs.Reason = SessionData.Reason;
                }

                if (SessionData.Reason == "logout" || SessionData.Reason == "sessionkilled")
                {
                    sessionLogs.Reason = SessionData.Reason;
                    sessionLogs.LogoutIpaddress = SessionData.LogoutIPAddr;
                    sessionLogs.LogoutHostName = SessionData.LogoutHostName;
                    sessionLogs.LoginEndTime = DateTime.UtcNow;
                }

                if (SessionData.Reason == "sessionclosed")
                {
                    sessionLogs.Reason = SessionData.Reason;
                    sessionLogs.LoginEndTime = DateTime.UtcNow;
                }

                sessionLogs.UserName = SessionData.UserName;

                // Each call hands one new log entity to the repository, whatever the reason.
                repoLocal.InsertSessionData(sessionLogs, tenantCode);
                // 1 is returned whenever the insert does not throw; failures surface as
                // exceptions, not as another number.
                return 1;
            }
            catch (Exception)
            {
                throw;
            }
        }
        public int CheckLoginExist(Dictionary<string, string> dictionary)
        {
            try
            {
                String tenantCode = dictionary["TenantCode"].ToString();
                String UserName = dictionary["UserName"].ToString();
                LocalRepository repoLocal = new LocalRepository(cs.SetContext(tenantCode));
                // The integer from the repository is returned unchanged.
                return repoLocal.CheckLoginExist(UserName, tenantCode);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public bool SyncEmpName(Dictionary<string, string> req)
        {
            try
            {
                LocalRepository repoLocal = new LocalRepository(cs.SetContext(req["TenantCode"].ToString()));
                // The value of the eToolsUtilEmpNameArg setting is what gets passed to the sync
                // utility as its argument, and the utility's boolean result is returned as is.
                MstApplicationConfiguration objApplicationConfiguration = repoLocal.GetAppConfigDetails("eToolsUtilEmpNameArg", req["TenantCode"].ToString());
                SyncUtilityManager syncUtility = new SyncUtilityManager();
                return syncUtility.eToolsSyncUtility(req["TenantCode"].ToString(), objApplicationConfiguration.Value);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public bool SkipIntro(int showIntro, string username, string tenantCode)
        {
            try
            {
                bool result = true;
                Expression<Func<MstUser, bool>> filterExpression = entity => true;
                // The starting expression is replaced here; the filter matches rows not marked
                // deleted with exactly this user name.
                filterExpression = PredicateBuilder.True<MstUser>().And(entity => entity.IsDelete == false && entity.UserName == username);
                IEnumerable<MstUser> users = _repoUser.GetWithFilter(tenantCode, filterExpression);
                // false comes only from a null result; an empty sequence still returns true and
                // updates nothing.
                if (users != null)
                {
                    foreach (var user in users)
                    {
                        // Any non-zero showIntro sets ShowIntro to true, so 2 and -1 behave like 1
                        // and only 0 gives false.
                        user.ShowIntro = showIntro == 0 ? false : true;
                        _repoUser.Update(user, user.UserId, tenantCode);
                    }
                }
                else
                    result = false;
                return result;
            }
            catch (Exception)
            {
                throw;
            }
        }
        public bool TestConnection(string tenantCode)
        {
            try
            {
                // Success means only that selecting the tenant context did not throw; the returned
                // context is discarded and any exception becomes false.
                cs.SetContext(tenantCode);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
