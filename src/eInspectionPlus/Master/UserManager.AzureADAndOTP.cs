/*
 * Looks up users and groups in a tenant's Azure AD directory through Microsoft Graph, emails
 * one-time passcodes, checks whether a user is an active super admin, and reads ERP time zones for
 * a company. Both directory lookups load the tenant's Azure AD settings, build a client-secret
 * credential and a Graph client bound to the tenant's configured Graph base URL, and block
 * synchronously on each Graph call. The OTP path reads tenant application configuration for SMTP
 * and template values. The super-admin and time-zone checks read a tenant-scoped local repository
 * and the tenant ERP database. Every method rethrows any exception unchanged.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Notification;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace eInspectionPlus.Master
{
    public partial class UserManager
    {

        /// <summary>
        /// Needs the keys TenantCode, CurrentUser and FilterByType; a missing key throws
        /// KeyNotFoundException. FilterByType is matched case-insensitively: "user" needs
        /// SearchUser, "group" needs FilterByGroup (a group id), and any other value returns an
        /// empty list without querying Graph.
        /// </summary>
        public List<AzureADUsers> GetAzureADUserList(Dictionary<string, string> reqDictionary)
        {
            try
            {
                List<AzureADUsers> lst = new List<AzureADUsers>();
                fentaZo.Master.AzureADConfigurationManager objAzureADMgr = new fentaZo.Master.AzureADConfigurationManager();
                AzureConfiguration objAzureADEntity = objAzureADMgr.GetAzureConfguration(reqDictionary["TenantCode"],reqDictionary["CurrentUser"]);
                string filterString = string.Empty;
                // Single quotes are doubled to escape them inside the OData string literal, so a
                // search of O'Neil becomes startswith(displayName, 'O''Neil'); the same prefix is
                // matched against display name, given name or user principal name.
                if (reqDictionary["FilterByType"].ToString().ToLower() == "user")
                {
                    filterString = "startswith(displayName, '" + reqDictionary["SearchUser"].ToString().Replace("'", "''") + "') OR startswith(givenName, '" + reqDictionary["SearchUser"].ToString().Replace("'", "''") + "') OR startswith(UserPrincipalName, '" + reqDictionary["SearchUser"].ToString().Replace("'", "''") + "')";
                }
                var scopes = new[] { "https://graph.microsoft.com/.default" };
               string  TenantId = objAzureADEntity.TenantID;
               string  ClientId = objAzureADEntity.ClientID;
               string  ClientSecret = objAzureADEntity.ClientSecretValue;

                // The authority host comes from the tenant's configured InstanceURL, and
                // DisableInstanceDiscovery skips the authority metadata lookup, so token requests
                // go straight to that host.
                var options = new Azure.Identity.ClientSecretCredentialOptions
                {
                    AuthorityHost = new Uri(objAzureADEntity.InstanceURL),
                    DisableInstanceDiscovery = true
                };

                var clientSecretCredential = new Azure.Identity.ClientSecretCredential(TenantId, ClientId, ClientSecret, options);

                // The Graph base URL is read from the tenant's "GraphBaseUrl" app setting; its
                // host is the only allowed host, so the provider attaches tokens only to requests
                // sent there.
                string graphBaseUrl = new LocalRepository(cs.SetContext(reqDictionary["TenantCode"])).GetAppConfigDetails("GraphBaseUrl", reqDictionary["TenantCode"]).Value;
                var graphClient = new Microsoft.Graph.GraphServiceClient(new Microsoft.Graph.Authentication.AzureIdentityAuthenticationProvider(clientSecretCredential, new[] { new Uri(graphBaseUrl).Host }, null, true, scopes), graphBaseUrl);
                if (reqDictionary["FilterByType"].ToString().ToLower() == "group")
                {
                    // TransitiveMembers also returns members of nested groups.
                    // GetAwaiter().GetResult() blocks the calling thread until Graph responds.
                    var users = graphClient.Groups[reqDictionary["FilterByGroup"].ToString()].TransitiveMembers.GetAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                    if (users != null)
                    {
                        foreach (var item in users.Value)
                        {
                            // The exact type check keeps only user objects, so member groups,
                            // devices or service principals in the result are skipped.
                            if (item.GetType() == typeof(Microsoft.Graph.Models.User))
                            {
                                var userDetail = graphClient.Users[((Microsoft.Graph.Models.User)item).Id].GetAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                                Microsoft.Graph.Models.User user = (Microsoft.Graph.Models.User)item;
                                // Fields are copied from the listed user; Mail is null in Graph
                                // for accounts without a mailbox, so emailId can be null.
                                lst.Add(new AzureADUsers
                                {
                                    ObjectId = user.Id,
                                    userName = user.UserPrincipalName,
                                    fullName = user.DisplayName,
                                    emailId = user.Mail

                                });
                            }
                        }
                    }
                }
                else if (reqDictionary["FilterByType"].ToString().ToLower() == "user")
                {
                    // filterString is sent as the $filter query option; it is only built when
                    // FilterByType is "user", which is also the only case that reaches this
                    // branch.
                    var userRepresentations = graphClient.Users.GetAsync(requestConfiguration => { requestConfiguration.QueryParameters.Filter = filterString; }).ConfigureAwait(false).GetAwaiter().GetResult();
                    if (userRepresentations != null)
                    {
                        foreach (var item in userRepresentations.Value)
                        {
                            if (item.GetType() == typeof(Microsoft.Graph.Models.User))
                            {
                                var userDetail = graphClient.Users[((Microsoft.Graph.Models.User)item).Id].GetAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                                Microsoft.Graph.Models.User user = (Microsoft.Graph.Models.User)item;
                                lst.Add(new AzureADUsers
                                {
                                    ObjectId = user.Id,
                                    userName = user.UserPrincipalName,
                                    fullName = user.DisplayName,
                                    emailId = user.Mail

                                });
                            }
                        }
                    }
                }

                return lst;
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Needs TenantCode, CurrentUser and SearchGroup, and returns groups whose display name
        /// starts with SearchGroup, ordered by display name on the Graph side, using the same
        /// credential and client setup as the user lookup.
        /// </summary>
        public List<AzureADGroups> GetAzureAdGroups(Dictionary<string, string> reqDictionary)
        {
            try
            {
                List<AzureADGroups> lst = new List<AzureADGroups>();

                fentaZo.Master.AzureADConfigurationManager objAzureADMgr = new fentaZo.Master.AzureADConfigurationManager();
                AzureConfiguration objAzureADEntity = objAzureADMgr.GetAzureConfguration(reqDictionary["TenantCode"], reqDictionary["CurrentUser"]);
                // Quotes are doubled for OData, as in the user search.
                string filterString = "startswith(displayName, '" + reqDictionary["SearchGroup"].ToString().Replace("'", "''") + "')";
                var scopes = new[] { "https://graph.microsoft.com/.default" };
                string TenantId = objAzureADEntity.TenantID;
                string ClientId = objAzureADEntity.ClientID;
                string ClientSecret = objAzureADEntity.ClientSecretValue;

                var options = new Azure.Identity.ClientSecretCredentialOptions
                {
                    AuthorityHost = new Uri(objAzureADEntity.InstanceURL),
                    DisableInstanceDiscovery = true
                };

                var clientSecretCredential = new Azure.Identity.ClientSecretCredential(TenantId, ClientId, ClientSecret, options);

                string graphBaseUrl = new LocalRepository(cs.SetContext(reqDictionary["TenantCode"])).GetAppConfigDetails("GraphBaseUrl", reqDictionary["TenantCode"]).Value;
                var graphClient = new Microsoft.Graph.GraphServiceClient(new Microsoft.Graph.Authentication.AzureIdentityAuthenticationProvider(clientSecretCredential, new[] { new Uri(graphBaseUrl).Host }, null, true, scopes), graphBaseUrl);
                var groupRepresentations = graphClient.Groups.GetAsync(requestConfiguration => { requestConfiguration.QueryParameters.Filter = filterString; requestConfiguration.QueryParameters.Orderby = new string[] { "displayName" }; }).ConfigureAwait(false).GetAwaiter().GetResult();
               
                foreach (var item in groupRepresentations.Value)
                {
                    // Only objects of exact type Group are mapped, each to its display name and
                    // id.
                    if (item.GetType() == typeof(Microsoft.Graph.Models.Group))
                    {

                        Microsoft.Graph.Models.Group group = (Microsoft.Graph.Models.Group)item;
                        lst.Add(new AzureADGroups
                        {
                            groupName = group.DisplayName,
                            groupId = group.Id
                        });
                    }
                }
                return lst;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Needs TenantCode, UserName, Email and BrowserCulture. Returns true once the OTP email is
        /// handed to the mailer, and false when no OTP user matches the user name and email.
        /// </summary>
        public bool GenerateOTP([FromBody] Dictionary<string, string> dictionary)
        {
            bool otpSent = false;
            try
            {
                // The upper bound of GetInt32 is exclusive, so codes range from 100000 to 999998
                // and always have six digits.
                var otp = System.Security.Cryptography.RandomNumberGenerator.GetInt32(100000, 999999).ToString();
                GeneratePassword generatePassword = new GeneratePassword();
                LocalRepository _localRepo = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));
                // The email is encrypted before the lookup, so it is matched against its stored
                // encrypted form.
                List<MstOTPUserDetails> lstOTPUserDetails = _localRepo.GetOTPUserByEmail(dictionary["UserName"].ToString(), generatePassword.Encrypt(dictionary["Email"].ToString()), dictionary["TenantCode"].ToString());
                if (lstOTPUserDetails.Count > 0)
                {

                    // The encrypted OTP is saved to history before the email is sent, so if
                    // sending throws, the history row still exists. The email itself is stored as
                    // given.
                    _localRepo.InsertTrnOTPHistory(dictionary["Email"].ToString(), lstOTPUserDetails[0].OTPUserDetailId, dictionary["TenantCode"].ToString(), generatePassword.Encrypt(otp));
                    List<MstApplicationConfiguration> lstAppConfigs = _localRepo.GetAllAppConfigDetails(dictionary["TenantCode"].ToString(), string.Empty);
                    // FirstOrDefault().Value throws NullReferenceException when a key is absent,
                    // so AdminEmailId, IsSMTPModernAuth, SMTPServer, IsSSL, SMTPPort, SMTPAuthUser
                    // and SMTPAuthPwd must all exist in the tenant configuration.
                    string adminEmailAddress = lstAppConfigs.Where(x => x.Key == "AdminEmailId").FirstOrDefault().Value;
                    List<string> lstTo = new List<string>();
                    List<string> lstCC = new List<string>();
                    lstTo.Add(dictionary["Email"].ToString());
                    var otpMins = _localRepo.GetAppConfigDetails("OTPExpireMins", dictionary["TenantCode"].ToString(), dictionary["Email"].ToString());
                    var mailBody = _localRepo.GetAppConfigDetails("OTPEmailTemplate", dictionary["TenantCode"].ToString(), dictionary["Email"].ToString());
                    // Placeholders are replaced literally, e.g. "Use ###OTP###, valid
                    // ###OTPExpireMins### min" with OTP 482913 and expiry "10" becomes "Use
                    // 482913, valid 10 min".
                    var body = mailBody.Value.Replace("###OTPExpireMins###", otpMins.Value).Replace("###OTP###",otp);
                    EmailManager objEmailMgr = new EmailManager();
                    Model.Master.AzureConfiguration objAzureADEntity = new AzureConfiguration();
                    // Azure AD SMTP credentials are loaded only when IsSMTPModernAuth is "true" in
                    // any letter case; otherwise the mailer receives the ClientID, TenantID and
                    // secret of a fresh, unfilled AzureConfiguration.
                    if (lstAppConfigs.Where(x => x.Key == "IsSMTPModernAuth").FirstOrDefault().Value.ToLower() == "true")
                    {
                        fentaZo.Master.AzureADConfigurationManager objAzureADMgr = new fentaZo.Master.AzureADConfigurationManager();
                        objAzureADEntity = objAzureADMgr.GetAzureConfguration(dictionary["TenantCode"].ToString(), dictionary["Email"].ToString(), AppEnums.DefaultSMTPService);
                    }
                    // The subject is localized for the caller's browser culture.
                    string emailSubject = new LocalizationManager().GetLocalizationForKey("OTPEmailSubject", dictionary["BrowserCulture"].ToString(), dictionary["TenantCode"].ToString());
                    GeneratePassword password = new GeneratePassword();
                    // The SMTP password is stored encrypted and decrypted just for this call; the
                    // admin address is passed alongside the recipient list, and the typed null
                    // selects the overload with no attachments.
                    objEmailMgr.SendEmail(lstAppConfigs.Where(x => x.Key == "SMTPServer").FirstOrDefault().Value, lstAppConfigs.Where(x => x.Key == "IsSSL").FirstOrDefault().Value, lstAppConfigs.Where(x => x.Key == "SMTPPort").FirstOrDefault().Value, lstAppConfigs.Where(x => x.Key == "SMTPAuthUser").FirstOrDefault().Value, password.Decrypt(lstAppConfigs.Where(x => x.Key == "SMTPAuthPwd").FirstOrDefault().Value), lstTo, lstCC, emailSubject, body, adminEmailAddress, (List<eInspectionPlus.Model.Email.FileAttachment>)null, lstAppConfigs.Where(x => x.Key == "IsSMTPModernAuth").FirstOrDefault().Value, objAzureADEntity.ClientID, objAzureADEntity.TenantID, objAzureADEntity.ClientSecretValue);
                    
                    return true;
                }
                else
                {
                    otpSent = false;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return otpSent;
        }

        // ValidateSuperUser
        public bool ValidateSuperUser(string userName, string tenantCode)
        {
            bool res;
            try
            {
                LocalRepository _localRepo = new LocalRepository(cs.SetContext(tenantCode));
                List<eInspectionPlus.Data.Local.Models.MstUser> lstLocalMstUser = _localRepo.GetUserByUserName(userName, tenantCode);
                if (lstLocalMstUser != null && lstLocalMstUser.Count() > 0)
                {
                    eInspectionPlus.Data.Local.Models.MstUser objLocalMstUser = lstLocalMstUser.FirstOrDefault();
                    if (objLocalMstUser != null && objLocalMstUser.IsActive == true && objLocalMstUser.IsSuperAdmin == true)
                    {
                        res = true;
                    }
                    else
                    {
                        res = false;
                    }
                }
                else
                {
                    res = false;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return res;
        }

        /// <summary>
        /// Queries the tenant's ERP database through the GetTimeZoneByCompany stored procedure,
        /// filtered by company, and returns each ERPTimezone value lowercased in reader order. A
        /// null column becomes an empty string through Convert.ToString, and no rows give an empty
        /// list.
        /// </summary>
        public List<string> GetTimeZoneByCompany(string tenantCode, string employeeCode, string company)
        {
            try
            {
                List<string> timezoneCode = new List<string>();
                //Tenant-Database Connection
                DBHelper _dbHelper = new DBHelper(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.TenantDB);  
                
                //Parameters for stored procedure
                var inputParameters = new List<System.Data.Common.DbParameter>
                {
                    _dbHelper.GetParameter(DBParameter.Company, company)
                };
                // The using block disposes the reader, and with it its open result set, even when
                // reading throws.
                using (var result = _dbHelper.GetDataReader(DBProperty.GetTimeZoneByCompany, inputParameters, System.Data.CommandType.StoredProcedure))
                {
                    if (result != null && result.HasRows)
                    {
                        while (result.Read())
                        {
                            timezoneCode.Add(Convert.ToString(result["ERPTimezone"]).ToLower());
                        }
                    }
                }
                return timezoneCode;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
