/*
 * Part of the UserManager class: it resolves profile-image links, runs the forgot-password flow,
 * lists users with paging, sorting and filtering, asks a licence service to validate edition
 * changes, returns culture and edition lookups and checks for duplicate employees or emails. Each
 * method takes a tenant code and opens a LocalRepository on that tenant's context, either through
 * the shared cs field or through a new ConnectionSetting. The password flow is spread over three
 * calls: GenerateLinkForgotPassword sends the link and stamps its date, GetCultureForUser checks
 * the link against the ForgotLinkExpHrs setting, and UpdateNewPassword stores the encrypted new
 * password. Every catch block rethrows with a bare throw, so callers get the original exception
 * and stack trace.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using System.ComponentModel;

using eInspectionPlus.Common;
using eInspectionPlus.Model;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Data.Local;
using System.Net.Http;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Notification;
using eInspectionPlus.Model.Request;
using static eInspectionPlus.Common.AppDto.AppDto;
using Newtonsoft.Json;
using eInspectionPlus.Model.Equipment;

namespace eInspectionPlus.Master
{



    /// <summary>
    /// Provides apis for the user configuration 
    /// </summary>
    public partial class UserManager
    {

        /// <summary>
        /// Returns a thumbnail URL for an employee's photo, not the image itself. The stored
        /// relative ImagePath is joined to RootPath with backslashes, so paths are Windows-style.
        /// For example, RootPath "C:\site" and ImagePath "employeeImages\a.png" give
        /// "C:\site\employeeImages\a.png".
        /// </summary>
        public string GetProfileImage(string ApiBase, string RootPath, string EmpCode, string UserId, string TenantCode)
        {
            try
            {
                var objProfileImage = new EmployeeImageManager(_repoEmpImage, _repoUser);
                var lstimg = objProfileImage.GetEmployeeImage(UserId, TenantCode, EmpCode);


                // The directory and the file name are split and joined again, so the result is
                // RootPath, the image's folder and its file name, separated by backslashes. The
                // empty argument array gives string.Format nothing to substitute.
                var imagePath = string.Format(Path.GetDirectoryName(RootPath + "\\" + lstimg.ImagePath) + "\\" + Path.GetFileName(lstimg.ImagePath),
                                        Array.Empty<object>());


                // If the file is missing on disk, a shared default.png under employeeImages is
                // used, so the caller always gets a link.
                if (!File.Exists(imagePath))
                {
                    //DefaultImage
                    imagePath = RootPath + "\\" + "employeeImages" + "\\" + "default.png";
                }

                // The physical path is passed as the filePath query value to the Equipment
                // thumbnail endpoint under ApiBase, so ApiBase is expected to end with a slash.
                return ApiBase + "api/" + "Equipment/GetThumbnailByLink?filePath=" + imagePath;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Emails a reset link to a local account. The dictionary must hold TenantCode and
        /// UserName, and also Email when modern SMTP auth is on. An unknown user does not throw; it
        /// returns UserExists false with ErrorMsg "UserNotExist".
        /// </summary>
        public UserDetails GenerateLinkForgotPassword(Dictionary<string, string> dictionary)
        {
            try
            {
                LocalRepository lclrepo = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));
                // Only accounts that are neither AD nor Azure AD users are matched, so
                // directory-backed users with this name are treated as not existing here.
                MstUser lstUser = lclrepo.GetUserByUserName(dictionary["UserName"].ToString(), dictionary["TenantCode"].ToString()).FirstOrDefault(x => x.IsADUser == false && x.IsAzureADUser == false);
                var generatePassword = new GeneratePassword();
                var userRes = new UserDetails();
                userRes.UserExists = true;
                
                if (lstUser != null)
                {
                    userRes.UserName = lstUser.UserName;
                    userRes.EmployeeCode = lstUser.EmployeeCode;
                    userRes.EmployeeName = lstUser.EmployeeName;
                    var lstUserDetails = lclrepo.GetComServByUser(lstUser.UserId, dictionary["TenantCode"].ToString()).ToList();
                    // The default company and service center come from the first company/service
                    // row, or are empty strings when the user has none. They pick the notification
                    // context below.
                    var DefaultCompany = lstUserDetails.Count < 1 ? "" : lstUserDetails[0].DefaultCompany;
                    var DefaultServCenter = lstUserDetails.Count < 1 ? "" : lstUserDetails[0].DefaultServiceCenter;
                    userRes.DefaultCompany = DefaultCompany;
                    userRes.DefaultServCenter = DefaultServCenter;
                    userRes.Email = lstUser.Email;
                    userRes.TimeZone = lstUser.TimeZone;   
                    var appConfigDetails = lclrepo.GetAllAppConfigDetails(dictionary["TenantCode"].ToString(), lstUser.UserName);
                    // The ForgetPasswordUrl, IsSMTPModernAuth and ForgotLinkExpHrs app-config keys
                    // must exist: each lookup reads Value from the first match with no null check.
                    var forgetPasswordUrl = appConfigDetails.Where(x => x.Key == "ForgetPasswordUrl").FirstOrDefault().Value;

                    // The user id and tenant code are encrypted and then URL-encoded so that any
                    // characters in the ciphertext survive the query string. The reset page gets
                    // only opaque values, not the raw id.
                    string url = forgetPasswordUrl + "?userId=" + HttpUtility.UrlEncode(generatePassword.Encrypt(lstUser.UserId.ToString())) +
                            "&customerCode=" + HttpUtility.UrlEncode(generatePassword.Encrypt(dictionary["TenantCode"].ToString()));
                    // When modern auth is off, this empty AzureConfiguration is passed as it is,
                    // so the client id, tenant id and secret arguments carry its default values.
                    AzureConfiguration azureConfig = new AzureConfiguration();
                    if (appConfigDetails.Where(x => x.Key == "IsSMTPModernAuth").FirstOrDefault().Value.ToLower() == "true")
                    { 
                        var azureconfigmgr = new fentaZo.Master.AzureADConfigurationManager();
                        // The Azure settings are fetched by the Email entry of the request, not by
                        // the email stored on the user record.
                        azureConfig = azureconfigmgr.GetAzureConfguration(dictionary["TenantCode"].ToString(), dictionary["Email"].ToString(), AppEnums.DefaultSMTPService);
                    }
                    
                    // SendUserNotification receives the partly filled userRes and returns the
                    // object that replaces it. Fields are set again after this call, because
                    // values set before it may not carry over.
                    userRes = new NotificationManager().SendUserNotification(dictionary["UserName"].ToString(), UserEvents.ForgetPassword, UserSubEvents.NONE, DefaultCompany, DefaultServCenter, dictionary["TenantCode"].ToString(),azureConfig.ClientID,azureConfig.TenantID, azureConfig.ClientSecretValue, userRes, url, "", appConfigDetails.Where(x => x.Key == "ForgotLinkExpHrs").FirstOrDefault().Value);
                    // The link date is stamped only after the notification call returns, so a
                    // failed send that throws leaves the previous date in place.
                    lclrepo.UpdateForgotPwdLinkDate(dictionary["UserName"].ToString(), dictionary["TenantCode"].ToString());
                    userRes.ErrorMsg = "";
                    userRes.UserId = lstUser.UserId;
                    
                }
                else
                {
                    userRes.UserExists = false;
                    userRes.ErrorMsg = "UserNotExist";

                }
                return userRes;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Loads a user's culture and profile fields for the reset page and reports whether the
        /// reset link can still be used. An unknown userId gives an empty UserDetails with default
        /// values rather than an error.
        /// </summary>
        public UserDetails GetCultureForUser(int userId, string tenantCode)
        {
            try
            {
                LocalRepository lclrepo = new LocalRepository(cs.SetContext(tenantCode));
                MstUser lstUser = new MstUser();
                lstUser = _repoUser.GetbyId(userId, tenantCode);
                // The null-conditional means a missing user still runs the config lookup, with a
                // null user name.
                var appConfigDetails = lclrepo.GetAllAppConfigDetails(tenantCode, lstUser?.UserName);
                User userDetails = new User();
                var result = new UserDetails();
                
                if (lstUser != null)
                {
                    // The repository check is given the trimmed user name and the ForgotLinkExpHrs
                    // value that GenerateLinkForgotPassword also sends. A true result sets
                    // ValidateLnk to false and a false result sets it to true, so callers must
                    // read the flag with this mapping.
                    if (lclrepo.ValidateResetPasswordLink(lstUser.UserName.Trim(), appConfigDetails.Where(x => x.Key == "ForgotLinkExpHrs").FirstOrDefault().Value, tenantCode))
                    {
                        result.ValidateLnk = false;
                    }
                    else
                    {
                        result.ValidateLnk = true;
                    }
                    result.UserId = lstUser.UserId;
                    result.UserName = lstUser.UserName;
                    result.Email = lstUser.Email;
                    result.Culture = lstUser.Culture;
                    result.EmployeeCode = lstUser.EmployeeCode;
                }



                return result;
            }

            catch (Exception)
            {
                throw;
            }

        }  
        /// <summary>
        /// Expects TenantCode and NewPassword in the dictionary, plus whatever keys
        /// UpdateNewPassword in the repository reads.
        /// </summary>
        public void UpdateNewPassword(Dictionary<string, string> dictionary)
        {
            try
            {
                

                LocalRepository lclrepo = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));
                GeneratePassword generatePassword = new GeneratePassword();
                // The plain password in the caller's dictionary is overwritten with its encrypted
                // form before the repository sees it, so the caller's copy no longer holds the
                // clear text after this call.
                dictionary["NewPassword"] = generatePassword.Encrypt(dictionary["NewPassword"]);
                lclrepo.UpdateNewPassword(dictionary);

            }
            catch (Exception)
            {
                throw;
            }



        }

        /// <summary>
        /// Returns one page of users. Each row carries the total match count in TotalCount so a
        /// grid can size its pager. The paging, filter and order are applied by the repository.
        /// </summary>
        public List<UserDetails> GetAllUsers(string tenantCode, int pageNumber, int pageSize, string filter, 
            string sortBy, string sortOrder, string company, bool isSuperAdmin, string RoleId = "")
        {
            try
            {
                
                int totalCount;
                LocalRepository lclrepo = new LocalRepository(cs.SetContext(tenantCode));
                var result = new List<UserDetails>();
                System.Linq.Expressions.Expression<Func<UserDetails, bool>> filterCondition = null;

                // A non-empty filter first becomes a substring search over user name, employee
                // name and code, email, time zone, role and edition. That search is case-sensitive
                // on the text as given.
                if (filter != null && filter != string.Empty)
                {


                    filterCondition = u => u.UserName.Contains(filter) || u.EmployeeName.Contains(filter) ||u.EmployeeCode.Contains(filter) ||
                       u.Email.Contains(filter) || u.TimeZone.Contains(filter) || u.RoleName.Contains(filter) || u.Edition.Contains(filter);

                    // These keyword checks ignore case and replace the text search rather than
                    // adding to it. Typing "Web" lists only users with MobileView false, and does
                    // not search for the word.
                    if (filter.ToLower() == "active")
                        filterCondition = u => u.IsActive == (filter.ToLower() == "active") ? true : false;
                    if (filter.ToLower() == "inactive")
                        filterCondition = u => u.IsActive == false;
                    if (filter.ToLower() == "web")
                        filterCondition = u => u.MobileView == false;
                    if (filter.ToLower() == "mobile")
                        filterCondition = u => u.MobileView == true;

                }
                // Default order is employee name, lower-cased, descending. Any sortBy value not
                // matched below also keeps this order.
                SortExpression<UserDetails> order = new SortExpression<UserDetails>(p => p.EmployeeName.ToLower(), System.ComponentModel.ListSortDirection.Descending);
                if (sortBy == null)
                {

                    order = new SortExpression<UserDetails>(p => p.EmployeeName.ToLower(), System.ComponentModel.ListSortDirection.Descending);

                }
                else
                {
                    // Whenever sortBy is given, sortOrder must be non-null, since every case trims
                    // it. Only "asc" in any case gives ascending order; any other value sorts
                    // descending.
                    switch (sortBy.Trim().ToLower())
                    {
                        case "username":
                            if (sortOrder.Trim().ToLower() == "asc")
                                order = new SortExpression<UserDetails>(p => p.UserName, System.ComponentModel.ListSortDirection.Ascending);
                            else

                                order = new SortExpression<UserDetails>(p => p.UserName, System.ComponentModel.ListSortDirection.Descending);

                            break;

                        case "status":

                            if (sortOrder.Trim().ToLower() == "asc")
                                order = new SortExpression<UserDetails>(p => p.IsActive, System.ComponentModel.ListSortDirection.Ascending);
                            else
                                order = new SortExpression<UserDetails>(p => p.IsActive, System.ComponentModel.ListSortDirection.Descending);

                            break;

                        case "email":
                            if (sortOrder.Trim().ToLower() == "asc")
                                order = new SortExpression<UserDetails>(p => p.Email, System.ComponentModel.ListSortDirection.Ascending);
                            else
                                order = new SortExpression<UserDetails>(p => p.Email, System.ComponentModel.ListSortDirection.Descending);
                            break;

                        case "tzone":
                            if (sortOrder.Trim().ToLower() == "asc")
                                order = new SortExpression<UserDetails>(p => p.TimeZone, System.ComponentModel.ListSortDirection.Ascending);
                            else
                                order = new SortExpression<UserDetails>(p => p.TimeZone, System.ComponentModel.ListSortDirection.Descending);
                            break;
                        case "trmode":
                            if (sortOrder.Trim().ToLower() == "asc")
                                order = new SortExpression<UserDetails>(p => p.MobileView, System.ComponentModel.ListSortDirection.Ascending);
                            else
                                order = new SortExpression<UserDetails>(p => p.MobileView, System.ComponentModel.ListSortDirection.Descending);
                            break;

                        // Employee name is lower-cased for sorting so case does not split names,
                        // unlike the other text columns.
                        case "empname":
                            if (sortOrder.Trim().ToLower() == "asc")
                                order = new SortExpression<UserDetails>(p => p.EmployeeName.ToLower(), System.ComponentModel.ListSortDirection.Ascending);
                            else
                                order = new SortExpression<UserDetails>(p => p.EmployeeName.ToLower(), System.ComponentModel.ListSortDirection.Descending);
                            break;
                        case "role":
                            if (sortOrder.Trim().ToLower() == "asc")
                                order = new SortExpression<UserDetails>(p => p.RoleName, System.ComponentModel.ListSortDirection.Ascending);
                            else
                                order = new SortExpression<UserDetails>(p => p.RoleName, System.ComponentModel.ListSortDirection.Descending);
                            break;
                        case "edition":
                            if (sortOrder.Trim().ToLower() == "asc")
                                order = new SortExpression<UserDetails>(p => p.Edition, System.ComponentModel.ListSortDirection.Ascending);
                            else
                                order = new SortExpression<UserDetails>(p => p.Edition, System.ComponentModel.ListSortDirection.Descending);
                            break;

                    }
                }

                result = lclrepo.GetAllUsers(tenantCode, order, out totalCount, filterCondition, pageNumber, pageSize, isSuperAdmin).ToList();

                if (result != null && result.Count>0)
                {
                    // Any RoleId other than null, empty or "0" drops the built-in account with
                    // role 0 and user name "super" from this page. If that account is not on the
                    // page, nothing is removed.
                    if (RoleId != null && RoleId != "" && RoleId !="0")
                        result.Remove(result.Where(x => x.RoleId == 0 && x.UserName.ToLower() == "super").FirstOrDefault());
                }
                // TotalCount comes from the repository's count before that removal.
                result.ForEach(x => x.TotalCount = totalCount);
                return result;
            }

            catch (Exception)
            {
                throw;
            }

        }  

        /// <summary>
        /// Asks the licence service (LMSApi) to validate a licence request for a user's edition, or
        /// for a move to a new edition, and returns its parsed reply. editionId must parse as an
        /// int. newEditionId is optional, and when it is empty the NewEditionCode field is left
        /// out.
        /// </summary>
        public LMSResponse ValidateLic(string loggedUser, string request, string userName, string editionId, string newEditionId, string tenantCode)
        {

            try
            {
                var dicRequest = new Dictionary<string, string>();

                LocalRepository lclrepo = new LocalRepository(cs.SetContext(tenantCode));
                List<MstEditions> lstEditions = lclrepo.GetEdition().ToList();
                // An edition id that matches no edition gives a null EditionCode, which is still
                // sent in the request.
                string editionCode = lstEditions.Where(x => x.EditionID.Equals(Convert.ToInt32(editionId))).Select(x => (x.EditionCode)).FirstOrDefault();
                string newEditionCode = string.Empty;

                if (!string.IsNullOrEmpty(newEditionId))
                {
                    newEditionCode = lstEditions.Where(x => x.EditionID.Equals(Convert.ToInt32(newEditionId))).Select(x => (x.EditionCode)).FirstOrDefault();
                }

                // The ProductCode, LMSCustomerCode, EnvironmentCode and LMSApi keys must each
                // appear exactly once. SingleOrDefault throws on duplicates, and reading Value
                // fails when a key is missing.
                var lclrepo1 = lclrepo.GetAllAppConfigDetails(tenantCode, userName);

                dicRequest.Add("AppUser", userName);
                dicRequest.Add("ApplicationCode", lclrepo1.SingleOrDefault(x => x.Key.Trim() == "ProductCode").Value);
                dicRequest.Add("CustomerCode", lclrepo1.SingleOrDefault(x => x.Key.Trim() == "LMSCustomerCode").Value);
                dicRequest.Add("EditionCode", editionCode);
                if (!string.IsNullOrEmpty(newEditionCode))
                {
                    dicRequest.Add("NewEditionCode", newEditionCode);
                }
                dicRequest.Add("EnvironmentCode", lclrepo1.SingleOrDefault(x => x.Key.Trim() == "EnvironmentCode").Value);
                dicRequest.Add("RequestBy", loggedUser);
                dicRequest.Add("RequestName", request);

                // The request is sent as a flat JSON object of these string fields. RequestBy is
                // the user making the request and AppUser is the user it concerns.
                string strdictionary = JsonConvert.SerializeObject(dicRequest);
                StringContent strLicense = new StringContent(strdictionary, System.Text.Encoding.UTF8, "application/json");
                string result = RestClientAPI.MakeRequest(strdictionary, lclrepo1.SingleOrDefault(x => x.Key.Trim() == "LMSApi").Value, "", true);
                // The service's response body is expected to be JSON shaped like LMSResponse.
                var details = JsonConvert.DeserializeObject<LMSResponse>(result);
                return details;

            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Maps culture rows to Culture objects with code and description only. Returns an empty
        /// list when the tenant has none.
        /// </summary>
        public List<Culture> GetCulture(string tenantCode)
        {
            try
            {
                List<Culture> lstRes = new List<Culture>();
                ConnectionSetting con = new ConnectionSetting();
                // This uses its own ConnectionSetting rather than the shared cs field, but still
                // binds to the tenant's context.
                LocalRepository lclrepo = new LocalRepository(con.SetContext(tenantCode));
                var lstCulture = lclrepo.GetCulture();
                if (lstCulture !=null && lstCulture.Count() > 0)
                {
                    foreach (var item in lstCulture)
                    {
                        Culture objcul = new Culture();
                        objcul.CultureCode = item.CultureCode;
                        objcul.CultureDesc = item.CultureDesc;
                        lstRes.Add(objcul);
                    }
                }

            return lstRes;                

            }
            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// Maps edition rows to Edition objects with id, code and description, the same ids
        /// ValidateLic converts to codes. Returns an empty list when there are none.
        /// </summary>
        public List<Edition> GetEditions(string tenantCode)
        {
            try
            {
                ConnectionSetting con = new ConnectionSetting();
                LocalRepository lclrepo = new LocalRepository(con.SetContext(tenantCode));
                var lstRequest = lclrepo.GetEdition();
                List<Edition> lstRes = new List<Edition>();
                if(lstRequest != null && lstRequest.Count() > 0)
                {
                    foreach (var item in lstRequest)
                    {
                        Edition edition = new Edition();
                        edition.EditionID = item.EditionID;
                        edition.EditionCode = item.EditionCode;
                        edition.EditionDesc = item.EditionDesc;
                        lstRes.Add(edition);
                    }
                }
               

                return lstRes;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true when another live user already has the same employee code in the same
        /// company. Needs EmpCode, Company, UserId and TenantCode keys. UserId may be empty for a
        /// new user.
        /// </summary>
        public bool CheckDuplicateEmp(Dictionary<string, string> dictionary)
        {
            try
            {
                System.Linq.Expressions.Expression<Func<MstUser, bool>> filterCondition = x => true;

                // The predicate starts from true and is narrowed with And, so each condition below
                // must hold at once.
                var fltrCondition = PredicateBuilder.True<MstUser>();

                fltrCondition = PredicateBuilder.And(fltrCondition, u => u.IsDelete == false);
                fltrCondition = PredicateBuilder.And(fltrCondition, u => u.EmployeeCode == dictionary["EmpCode"].ToString());
                fltrCondition = PredicateBuilder.And(fltrCondition, u => u.EmpCompany == dictionary["Company"].ToString());
                // When editing, the user's own record is excluded so saving it unchanged does not
                // count as a duplicate. A non-empty UserId must parse as an int.
                if (!string.IsNullOrEmpty(Convert.ToString(dictionary["UserId"])))
                {
                    fltrCondition = PredicateBuilder.And(fltrCondition, u => u.UserId != Convert.ToInt32(dictionary["UserId"]));
                }

                filterCondition = fltrCondition;

                var usersmstUserList = _repoUser.GetWithFilter(dictionary["TenantCode"].ToString(), filterCondition);
                // A null result from the repository is treated the same as no match.
                if (usersmstUserList != null)
                {
                    if (usersmstUserList.Count() > 0)
                        return true;
                    else
                        return false;
                }

                else
                    return false;


            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Returns true when a live user other than a super admin already uses this email. Matching
        /// is exact equality on the stored value. Needs Email, UserId and TenantCode keys.
        /// </summary>
        public bool CheckDuplicateEmail(Dictionary<string, string> dictionary)
        {
            try
            {
                System.Linq.Expressions.Expression<Func<MstUser, bool>> filterCondition = x => true;


                var fltrCondition = PredicateBuilder.True<MstUser>();

                fltrCondition = PredicateBuilder.And(fltrCondition, u => u.IsDelete == false);

                // A null, empty or "0" UserId is taken as a new user, so no record is excluded.
                // Any other value excludes that user's own record.
                if (dictionary["UserId"] != null && dictionary["UserId"] != "" && dictionary["UserId"] != "0")
                {
                    fltrCondition = PredicateBuilder.And(fltrCondition, u => u.Email == dictionary["Email"].ToString() && u.UserId != Convert.ToInt32(dictionary["UserId"]) && u.IsSuperAdmin != true);
                }
                else
                {
                    fltrCondition = PredicateBuilder.And(fltrCondition, u => u.Email == dictionary["Email"].ToString() && u.IsSuperAdmin != true);
                }

                filterCondition = fltrCondition;

                var usersmstUserList = _repoUser.GetWithFilter(dictionary["TenantCode"].ToString(), filterCondition);

                // As with the employee check, a null repository result counts as no duplicate.
                if (usersmstUserList != null)
                {
                    if (usersmstUserList.Count() > 0)
                        return true;
                    else
                        return false;
                }
                else
                    return false;


            }
            catch (Exception)
            {
                throw;
            }

        }
    }

}
