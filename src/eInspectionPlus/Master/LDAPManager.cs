/*
 * Queries Active Directory through System.DirectoryServices using the connection settings in the
 * five public properties, which must be set before either search method runs. getLDAPUser checks
 * whether the configured userName exists, searching by UPN or SAM account name. It returns the
 * caller's list untouched, or null when no match is found. getAllAdUsers builds a search root from
 * ldapPath, adRoot and adFilter, finds enabled person accounts matching extra criteria, and maps
 * them to ADUsers with no repeated user name.
 */
using System;
using System.Collections.Generic;
using eInspectionPlus.Data.Local.Models;
using System.DirectoryServices;
using eInspectionPlus.Model.Master;
using System.Collections.Concurrent;
using eInspectionPlus.Model.Response;
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using System.Text;

namespace eInspectionPlus.Master
{
    public class LDAPManager
    {
        public string ldapPath { get; set; }
        public string userName { get; set; }
        public string password { get; set; }
        public string adRoot { get; set; }
        public string adFilter { get; set; }
        public IEnumerable<MstUser> getLDAPUser(IEnumerable<MstUser> mstUser, string validationType)
        {
            try
            {
                var ldapDirectoryEntryObj = new DirectoryEntry(ldapPath.Trim('/'), userName, password, AuthenticationTypes.Secure | AuthenticationTypes.Encryption)
                {
                    AuthenticationType = AuthenticationTypes.Secure
                };
                var directorySearcherObj = new DirectorySearcher(ldapDirectoryEntryObj);
                // Any validationType other than "userprincipalname", compared after lowercasing,
                // falls back to SAMAccountName. A null validationType throws here.
                if (validationType.ToLower() == "userprincipalname")
                {
                    // Escaping keeps filter characters in the name literal. For example, "a*b"
                    // becomes "a\2ab" instead of acting as a wildcard.
                    directorySearcherObj.Filter = "(userPrincipalName=" + EscapeLdapFilterValue(userName) + ")";
                }
                else
                {
                    directorySearcherObj.Filter = "(SAMAccountName=" + EscapeLdapFilterValue(userName) + ")";
                }

                directorySearcherObj.PropertiesToLoad.Add("cn");
                var resultObj = directorySearcherObj.FindOne();
                if (resultObj == null)
                {
                    // The lookup only tests existence, so loading just cn is enough. A bind or
                    // search failure from FindOne propagates through the rethrow.
                    mstUser = null;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return mstUser;
        }

        public List<ADUsers> getAllAdUsers(string FilterByRoot, string adUserLimit, string searchcriteria,bool isVerfiyAdSetup,string validationType)
        {
            List<ADUsers> lstADUsers = new List<ADUsers>();
            DirectoryEntry directoryEntry = null;
            try
            {
                if (FilterByRoot == "true" && string.IsNullOrEmpty(adFilter))
                {
                    directoryEntry = new DirectoryEntry(ldapPath + adRoot, userName, password);
                }
                else if (FilterByRoot == "true" && !string.IsNullOrEmpty(adFilter))
                {
                    directoryEntry = new DirectoryEntry(ldapPath + adFilter + adRoot, userName, password);
                }
                else if (FilterByRoot != "true" && !string.IsNullOrEmpty(adFilter))
                {
                    directoryEntry = new DirectoryEntry(ldapPath + adFilter, userName, password);
                }
                else
                {
                    // This branch covers FilterByRoot not "true" with an empty adFilter. adRoot is
                    // ignored here.
                    directoryEntry = new DirectoryEntry(ldapPath.Trim('/'), userName, password);
                }
                // searchcriteria is inserted raw and must be a complete parenthesized filter such
                // as "(sn=A*)". The bitwise-AND matching rule on userAccountControl bit 2 excludes
                // disabled accounts.
                string criteria = "(&(objectClass=user)(objectCategory=person)" + searchcriteria + "(!userAccountControl:1.2.840.113556.1.4.803:=2))";
                DirectorySearcher dsLDAP = new DirectorySearcher()
                {
                    Filter = criteria,
                    SearchRoot = directoryEntry,
                    SearchScope = SearchScope.Subtree,
                    PageSize = Convert.ToInt32(adUserLimit)
                };
                var searchResult = dsLDAP.FindAll();
                // In verify mode no results are mapped and an empty list is returned.
                if (!isVerfiyAdSetup)
                {
                    foreach (SearchResult result in searchResult)
                    {
                        var dirEntry = result.GetDirectoryEntry();

                        if (dirEntry.Properties["objectClass"].Contains("user") && dirEntry.Properties["cn"].Count > 0)
                        {
                            ADUsers objADUsers = new ADUsers();
                            if (validationType.ToLower() == "userprincipalname")
                            {

                                // Convert.ToString turns a missing attribute into an empty string,
                                // never null.
                                objADUsers.userName = Convert.ToString(dirEntry.Properties["userPrincipalName"].Value);
                            }
                            else
                            {
                                objADUsers.userName = Convert.ToString(dirEntry.Properties["sAMAccountName"].Value);
                            }
                           
                            objADUsers.fullName = Convert.ToString(dirEntry.Properties["name"].Value);
                            objADUsers.emailId = Convert.ToString(dirEntry.Properties["mail"].Value);
                            objADUsers.UPNUsername = Convert.ToString(dirEntry.Properties["userPrincipalName"].Value);
                            objADUsers.SAMUsername = Convert.ToString(dirEntry.Properties["sAMAccountName"].Value);
                            // Duplicates are judged by the chosen userName, and the first entry
                            // wins. Entries missing that attribute all share the empty name, so
                            // only the first of them is kept.
                            if (lstADUsers.Exists(p => p.userName == objADUsers.userName)){
                                continue;
                            }
                            lstADUsers.Add(objADUsers);
                        }
                    }
                }

                searchResult.Dispose();
                dsLDAP.Dispose();
                directoryEntry.Dispose();
            }
            catch (Exception)
            {
                throw;
            }

            return lstADUsers;
        }

        /// <summary>
        /// Each of the characters backslash, *, (, ) and NUL becomes a backslash followed by two
        /// hex digits, so "a(b)" becomes "a\28b\29". The input is scanned once, so escapes are
        /// never escaped again. A null or empty value is returned unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            var escaped = new StringBuilder();
            foreach (var ch in value)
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
