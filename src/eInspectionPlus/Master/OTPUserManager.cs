/*
 * Manages a tenant's OTP user list: it reads stored entries into view models, and applies a batch
 * of additions, updates and deletions sent as JSON. Email and phone go through
 * GeneratePassword.Decrypt on read and GeneratePassword.Encrypt on write, and deletions match rows
 * on the encrypted email. Each call builds a tenant data context from ConnectionSetting for
 * LocalRepository, while the injected repositories take the tenant code on each call. The
 * super-admin user names offered for selection are attached only to the first entry of the read
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Common;
using eInspectionPlus.Data.Local.Models;
using Newtonsoft.Json;
using eInspectionPlus.Model.Master;
using Microsoft.Extensions.Caching.Distributed;

namespace eInspectionPlus.Master
{
    public class OTPUserManager
    {
        /// <summary>
        /// Used directly only for the delete step of UpdateOTPUsers; reads and inserts or updates
        /// go through LocalRepository.
        /// </summary>
        private GenericRepository<MstOTPUserDetails> _repoOTPUserDetails;
        private GenericRepository<MstUser> _repoUser;
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Turns a tenant code into the data context that each LocalRepository call is built on.
        /// </summary>
        private ConnectionSetting cs = new ConnectionSetting();
        bool addNLog = false;
        string methodInput = string.Empty;
        string source = "BAL";
        public OTPUserManager(GenericRepository<MstOTPUserDetails> repoOTPUserDetails, IDistributedCache distributedCache, GenericRepository<MstUser> repoUser)
        {
            try
            {
                _repoOTPUserDetails = repoOTPUserDetails;
                _distributedCache = distributedCache;
                _repoUser = repoUser;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one entry per stored OTP user, or a single blank entry when there are none, so
        /// the caller always gets at least one element to carry the super-user list.
        /// </summary>
        public List<OTPUserDetails> GetOTPUsers(string tenantCode, string currentUser)
        {
            List<OTPUserDetails> otpUserList = new List<OTPUserDetails>();
            IEnumerable<MstOTPUserDetails> otpUserDetails = new List<MstOTPUserDetails>();
            try
            {
                // The tenant code goes both into the context and into the query itself.
                otpUserDetails = new LocalRepository(cs.SetContext(tenantCode)).GetOTPUsers(tenantCode); 
                if (otpUserDetails != null && otpUserDetails.Count() > 0)
                {
                    GeneratePassword generatePassword = new GeneratePassword();
                    foreach (MstOTPUserDetails mstOTPUser in otpUserDetails)
                    {
                        OTPUserDetails oTPUser = new OTPUserDetails()
                        {
                            OTPUserDetailId = mstOTPUser.OTPUserDetailId,
                            Email = generatePassword.Decrypt(mstOTPUser.Email),
                            Phone = mstOTPUser.Phone != null ? generatePassword.Decrypt(mstOTPUser.Phone) : string.Empty,
                            IsActive = mstOTPUser.IsActive,
                            CreatedOn = mstOTPUser.CreatedOn,
                            CreatedBy = mstOTPUser.CreatedBy,
                            TenantCode = tenantCode,
                            UserName = mstOTPUser.UserName,
                            SuperUsers = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>()
                        };

                        otpUserList.Add(oTPUser);
                    }
                }
                else
                {
                    // This placeholder keeps FirstOrDefault below from returning null when the
                    // tenant has no OTP users.
                    OTPUserDetails oTPUser = new OTPUserDetails()
                    {
                        SuperUsers = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>()
                    };
                    otpUserList.Add(oTPUser);
                }

                Expression<Func<MstUser, bool>> filter = c => true;
                // The combined predicate keeps users that are not deleted and are super admins;
                // such a user named "admin" becomes an item with Text and Value both "admin".
                filter = PredicateBuilder.And(PredicateBuilder.True<MstUser>(), x => x.IsDelete == false && x.IsSuperAdmin == true);
                var superUsers = _repoUser.GetWithFilter(tenantCode, filter).ToList().Select(u => new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                {
                    Text = u.UserName,
                    Value = u.UserName
                }).ToList();

                // Only the first entry's SuperUsers is filled; every other entry keeps the empty
                // list it was created with.
                otpUserList.FirstOrDefault().SuperUsers.AddRange(superUsers);

                return otpUserList;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Expects the keys newOTPUserList, updateOTPUserList and deleteOTPUserList as JSON, plus
        /// UserName and TenantCode; a missing key throws on lookup.
        /// </summary>
        public string UpdateOTPUsers(Dictionary<string, object> dictionary)
        {
            try
            {
                GeneratePassword generatePassword = new GeneratePassword(); 
                // Email and phone are encrypted in place before the lists reach the repository, so
                // they are stored in the same form that GetOTPUsers decrypts.
                List<OTPUserDetails> newOTPUserList = JsonConvert.DeserializeObject<List<OTPUserDetails>>(dictionary["newOTPUserList"].ToString());
                for (int i = 0; i < newOTPUserList.Count; i++)
                {
                    OTPUserDetails otpUsers = newOTPUserList[i];
                    newOTPUserList[i].Email = generatePassword.Encrypt(otpUsers.Email);
                    newOTPUserList[i].Phone = otpUsers.Phone != null ? generatePassword.Encrypt(otpUsers.Phone) : string.Empty;
                    newOTPUserList[i].UserName = otpUsers.UserName;
                }
                List<OTPUserDetails> updateOTPUserList = JsonConvert.DeserializeObject<List<OTPUserDetails>>(dictionary["updateOTPUserList"].ToString());
                for (int i = 0; i < updateOTPUserList.Count; i++)
                {
                    OTPUserDetails otpUsers = updateOTPUserList[i];
                    updateOTPUserList[i].Email = generatePassword.Encrypt(otpUsers.Email);
                    updateOTPUserList[i].Phone = otpUsers.Phone != null ? generatePassword.Encrypt(otpUsers.Phone) : string.Empty;
                    updateOTPUserList[i].UserName = otpUsers.UserName;
                }
                string userName = dictionary["UserName"].ToString();
                string tenantcode = dictionary["TenantCode"].ToString();

                // Inserts and updates run before the deletions below; the string this call returns
                // becomes the first part of the method's result.
                string result = new LocalRepository(cs.SetContext(tenantcode)).UpdateOTPUsers(newOTPUserList, updateOTPUserList, userName, tenantcode);
 
                // Each delete entry is a string in the form "email|username"; users[1] is read
                // without a length check, so every entry must contain a '|'.
                List<string> otpuserList = JsonConvert.DeserializeObject<List<string>>(dictionary["deleteOTPUserList"].ToString());
                int count = 0;
                for (int i = 0; i < otpuserList.Count; i++)
                {
                    string[] users = otpuserList[i].Split('|');
                    // The plain email is encrypted and then searched for inside the stored
                    // encrypted Email, together with an exact user-name match.
                    var otpUsers = _repoOTPUserDetails.Get(tenantcode).Where(x => x.Email.Contains(generatePassword.Encrypt(users[0])) && x.UserName == users[1]).ToList();
                    if (otpUsers != null)
                    {
                        _repoOTPUserDetails.DeleteRange(otpUsers, tenantcode);
                        count += otpUsers.Count;
                    }

                }
                // The delete count is appended after a '|': if the repository returns R and two
                // entries match 1 and 2 rows, the result is "R|3".
                result = result + '|' + count.ToString();
                return result;
            }
            catch
            {
                throw;
            }
        }

    }
}
