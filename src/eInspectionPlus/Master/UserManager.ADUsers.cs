/*
 * Handles per-tenant user account work: storing an encrypted new password, checking whether a
 * login name is already taken, and listing Active Directory users. Each public method opens a
 * tenant-scoped LocalRepository through cs.SetContext using the "TenantCode" entry, and two of
 * them read stored configuration rows whose keys steer AD behaviour. GetADUserList takes its AD
 * connection settings from the request or from configuration, turns escaped search text into an
 * LDAP filter, and hands the search to LDAPManager. The caller's dictionary is changed in place by
 * ChangePassword and GetADUserList.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Model.Message;
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace eInspectionPlus.Master
{
    public partial class UserManager
    {
        /// <summary>
        /// Overwrites the caller's "NewPassword" entry with its encrypted form before
        /// UpdateNewPassword sees the dictionary, so the plain text is gone from it afterwards. The
        /// returned User is a new empty object, not one read back from storage.
        /// </summary>
        public User ChangePassword(Dictionary<string, string> dictionary)
        {
            try
            {
                User User = new User();
                GeneratePassword generatePassword = new GeneratePassword();
                dictionary["NewPassword"] = generatePassword.Encrypt(dictionary["NewPassword"]);

                LocalRepository local = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));
                local.UpdateNewPassword(dictionary);

                return User;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true when one or more non-deleted users match the "UserName" entry. When
        /// EnableADAuthentication is "true" and ValidationType is "userprincipalname"
        /// (case-insensitive), the match is on PrincipalName; otherwise it is on UserName.
        /// </summary>
        public bool CheckDuplicateUser(Dictionary<string, string> dictionary)
        {
            try
            {
                List<Data.Local.Models.MstApplicationConfiguration> applicationConfigsStored = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString())).GetAllAppConfigDetails(dictionary["TenantCode"].ToString(), dictionary["UserName"].ToString());

                Expression<Func<Data.Local.Models.MstUser, bool>> where = c => true;

                var filter = PredicateBuilder.True<Data.Local.Models.MstUser>();
                filter = filter.And(d => d.IsDelete == false);

                // Both configuration keys must exist exactly once, or SingleOrDefault or the
                // following .Value throws. The EnableADAuthentication key is matched
                // case-sensitively, while validationtype is lowercased first.
                if (applicationConfigsStored.SingleOrDefault(x => x.Key.Trim() == "EnableADAuthentication").Value.ToLower() == "true")
                {
                    if (applicationConfigsStored.SingleOrDefault(x => x.Key.ToLower().Trim() == "validationtype").Value.ToLower() == "userprincipalname")
                        filter = filter.And(d => d.PrincipalName == dictionary["UserName"].ToString());
                    else
                        filter = filter.And(d => d.UserName == dictionary["UserName"].ToString());
                }
                else
                    filter = filter.And(d => d.UserName == dictionary["UserName"].ToString());

                where = filter;

                IEnumerable<Data.Local.Models.MstUser> mUser = _repoUser.GetWithFilter(
                            tenantCode: dictionary["TenantCode"].ToString(), where);

                if (mUser != null && mUser.Count() > 0)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public List<ADUsers> GetADUserList(Dictionary<string, string> dictionary)
        {
            try
            {
                GeneratePassword password = new GeneratePassword();
                LocalRepository local = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));
                List<ADUsers> aDUsers = new List<ADUsers>();

                List<Data.Local.Models.MstApplicationConfiguration> applicationConfigsStored = local.GetAllAppConfigDetails(dictionary["TenantCode"].ToString(), dictionary["EmployeeCode"].ToString());
                string ADUserName;
                string ADPassword;
                string ADLDAPPath;
                string ADUserlimit = applicationConfigsStored.SingleOrDefault(x => x.Key.Trim() == "ADUserlimit").Value;
                string ADRoot;
                string ADFilter;
                string ValidationType;


                // With "VerifyADSetUp" present, every setting comes from the request, and
                // ADPassword arrives encrypted. "FilterByRoot" is added only for a non-empty
                // ADRoot, and "SearchUser" is forced to empty, so no search criteria are built.
                // Add throws if the caller already supplied either key.
                if (dictionary.ContainsKey("VerifyADSetUp"))
                {
                    ADUserName = dictionary["ADUserName"];
                    ADPassword = password.Decrypt(dictionary["ADPassword"]);
                    ADLDAPPath = dictionary["ADLDAPPath"];
                    ADRoot = dictionary["ADRoot"];
                    ADFilter = dictionary["ADFilter"];
                    ValidationType = dictionary["ValidationType"];
                    if (!string.IsNullOrEmpty(ADRoot))
                    {
                        dictionary.Add("FilterByRoot", "true");
                    }
                    dictionary.Add("SearchUser", "");
                }
                else
                {
                    // Stored settings are used here, ADFilter is always empty, and "FilterByRoot"
                    // is not added, so it reaches LDAPManager as "false" unless the caller passed
                    // it.
                    ADUserName = applicationConfigsStored.SingleOrDefault(x => x.Key.Trim() == "ADUserName").Value;
                    ADPassword = password.Decrypt(applicationConfigsStored.SingleOrDefault(x => x.Key.Trim() == "ADPassword").Value);
                    ADLDAPPath = applicationConfigsStored.SingleOrDefault(x => x.Key.Trim() == "ADLDAPPath").Value;
                    ADRoot = applicationConfigsStored.SingleOrDefault(x => x.Key.Trim() == "ADRoot").Value;
                    ValidationType = applicationConfigsStored.SingleOrDefault(x => x.Key.Trim() == "ValidationType").Value;
                    ADFilter = "";
                }

                try
                {
                    string searchCriteria = string.Empty;
                    // The raw value decides whether to filter, and the escaped value is what goes
                    // into the filter. For example, "ab*" becomes "ab\2a", giving
                    // "(|(name=*ab\2a*)(userPrincipalName=*ab\2a*))". The outer wildcards still
                    // match any text, but the user's own asterisk matches only a literal one.
                    string searchUser = EscapeLdapSearchValue(dictionary["SearchUser"].ToString());
                    if (dictionary["SearchUser"].ToString() != string.Empty && ValidationType.ToLower() == "userprincipalname")
                    {
                        searchCriteria = "(|" + "(name=*" + searchUser + "*)" + "(userPrincipalName=*" + searchUser + "*)" + ")";
                    }
                    else if (dictionary["SearchUser"].ToString() != string.Empty)
                    {
                        searchCriteria = "(|" + "(name=*" + searchUser + "*)" + "(sAMAccountName=*" + searchUser + "*)" + ")";
                    }
                    else
                    {
                        searchCriteria = "";
                    }

                    // Only the user name passes through RemoveInvalidChar. The password is the
                    // decrypted value.
                    LDAPManager lDAPManager = new LDAPManager()
                    {
                        ldapPath = ADLDAPPath, userName = CommonManager.RemoveInvalidChar(ADUserName), password = ADPassword, adFilter = ADFilter, adRoot = ADRoot
                    };


                    // FilterByRoot and ADUserlimit are passed as raw strings. The verify flag lets
                    // LDAPManager tell a setup check from a normal lookup.
                    aDUsers = lDAPManager.getAllAdUsers(dictionary.ContainsKey("FilterByRoot") ? dictionary["FilterByRoot"].ToString() : "false", ADUserlimit, searchCriteria, dictionary.ContainsKey("VerifyADSetUp"), ValidationType);
                }
                catch (Exception ex)
                {

                    throw;
                }
                return aDUsers;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Replaces the five characters that carry meaning in an LDAP filter with a backslash and
        /// two hex digits, so "(a)" becomes "\28a\29". Null or empty input comes back unchanged,
        /// and every other character is copied as is.
        /// </summary>
        private static string EscapeLdapSearchValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            StringBuilder escaped = new StringBuilder();
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(ch); break;
                }
            }
            return escaped.ToString();
        }
    }
}
