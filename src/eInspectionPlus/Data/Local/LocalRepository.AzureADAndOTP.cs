/*
 * Reads and saves per-tenant Azure AD sign-in settings and OTP user records through the shared
 * _context. Most methods first point that context at a tenant by calling SetContext with the
 * tenant code. Azure settings span two tables: a service row and an AD configuration row, linked
 * by ServiceId. The save method either updates both rows, or inserts the service row first so that
 * its generated key can be copied into the new configuration row. The read methods join the two
 * tables back into AzureConfiguration objects. The OTP methods look up active users, record issued
 * codes in a history table, and bulk insert, update or delete users keyed by email.
 */
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Master;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace eInspectionPlus.Data.Local
{
    public partial class LocalRepository
    {
        /// <summary>
        /// reqDictionary must hold the keys TenantCode, AzureAdConfig (a JSON AzureConfiguration)
        /// and CurrentUser; a missing key throws KeyNotFoundException from the indexer. The method
        /// returns 1 whenever it finishes, and any failure surfaces as an exception.
        /// </summary>
        public int InsertUpdateAzureADSetup(Dictionary<string, string> reqDictionary)
        {
            string tenantCode = reqDictionary["TenantCode"].ToString();
            // The one deserialized object carries the fields of both tables, plus the ServiceID
            // and AzureID used to find existing rows.
            AzureConfiguration azureADConfig = JsonConvert.DeserializeObject<AzureConfiguration>(reqDictionary["AzureAdConfig"].ToString());
            // This must run before any _context query so that the lookups and saves hit the
            // selected tenant's store.
            SetContext(tenantCode);
            // A ServiceID that matches an existing service row takes the update path; any other
            // value falls through to inserting new rows.
            MstAzureServiceConfiguration mstAzureServiceConfiguration = _context.MstAzureServiceConfiguration.FirstOrDefault(x => x.ServiceId == azureADConfig.ServiceID);
            if (mstAzureServiceConfiguration != null)
            {
                mstAzureServiceConfiguration.ServiceName = azureADConfig.ServiceName;
                mstAzureServiceConfiguration.TenantName = azureADConfig.TenantName;
                mstAzureServiceConfiguration.TenantId = azureADConfig.TenantID;
                mstAzureServiceConfiguration.PrimaryDomain = azureADConfig.PrimaryDomain;
                mstAzureServiceConfiguration.ModifiedBy = reqDictionary["CurrentUser"];
                mstAzureServiceConfiguration.ModifiedOn = DateTime.UtcNow;

                // The service row is saved on its own, before the AD configuration row is looked
                // up.
                _context.SaveChanges();

                // The AD row is found by AzureID, independently of ServiceID. When no row matches,
                // the update path changes only the service row and adds no AD row.
                MstAzureConfiguration mstAzureConfiguration = _context.MstAzureAdconfiguration.FirstOrDefault(x => x.AzureId == azureADConfig.AzureID);
                if (mstAzureConfiguration != null)
                {
                    mstAzureConfiguration.InstanceUrl = azureADConfig.InstanceURL;
                    mstAzureConfiguration.DomainName = azureADConfig.DomainName;
                    mstAzureConfiguration.ApplicationName = azureADConfig.ApplicationName;
                    mstAzureConfiguration.ClientId = azureADConfig.ClientID;
                    mstAzureConfiguration.ClientSecretId = azureADConfig.ClientSecretID;
                    mstAzureConfiguration.ClientSecreatValue = azureADConfig.ClientSecretValue;
                    mstAzureConfiguration.CallbackPath = azureADConfig.CallbackPath;
                    mstAzureConfiguration.SignedOutCallbackPath = azureADConfig.SignedOutCallbackPath;
                    mstAzureConfiguration.ModifiedBy = reqDictionary["CurrentUser"];
                    mstAzureConfiguration.ModifiedOn = DateTime.UtcNow;
                    mstAzureConfiguration.iOSRedirectURI = azureADConfig.iOSRedirectURI;
                    mstAzureConfiguration.AndroidRequest = azureADConfig.AndroidRequest;
                    _context.SaveChanges();
                }
            }
            else
            {
                // ServiceId is left unset here; it is read back from the entity after SaveChanges
                // below.
                var mstAzureServiceConfigurationNewEntity = new MstAzureServiceConfiguration()
                {
                    ServiceName = azureADConfig.ServiceName,
                    TenantName = azureADConfig.TenantName,
                    TenantId = azureADConfig.TenantID,
                    PrimaryDomain = azureADConfig.PrimaryDomain,
                    CreatedBy = reqDictionary["CurrentUser"],
                    CreatedOn = DateTime.UtcNow
                };

                _context.Set<MstAzureServiceConfiguration>().Add(mstAzureServiceConfigurationNewEntity);
                // This save must come before the configuration row is built, because that row
                // copies mstAzureServiceConfigurationNewEntity.ServiceId to link the two records.
                _context.SaveChanges();

                if (azureADConfig != null)
                {
                    var mstAzureConfigurationNewEntity = new MstAzureConfiguration()
                    {
                        InstanceUrl = azureADConfig.InstanceURL,
                        DomainName = azureADConfig.DomainName,
                        ApplicationName = azureADConfig.ApplicationName,
                        ClientId = azureADConfig.ClientID,
                        ClientSecretId = azureADConfig.ClientSecretID,
                        ClientSecreatValue = azureADConfig.ClientSecretValue,
                        CallbackPath = azureADConfig.CallbackPath,
                        SignedOutCallbackPath = azureADConfig.SignedOutCallbackPath,
                        CreatedBy = reqDictionary["CurrentUser"],
                        CreatedOn = DateTime.UtcNow,
                        ServiceId = mstAzureServiceConfigurationNewEntity.ServiceId,
                        iOSRedirectURI = azureADConfig.iOSRedirectURI,
                        AndroidRequest = azureADConfig.AndroidRequest
                    };

                    _context.Set<MstAzureConfiguration>().Add(mstAzureConfigurationNewEntity);
                    _context.SaveChanges();
                }
            }
            return 1;
        }

        /// <summary>
        /// Both user name and email must match exactly, and only rows with IsActive true are kept.
        /// The result may be empty or hold several rows.
        /// </summary>
        public List<MstOTPUserDetails> GetOTPUserByEmail(string userName, string email, string tenantCode)
        {
            SetContext(tenantCode);
            return _context.Set<MstOTPUserDetails>().Where(p => p.UserName == userName
                   && p.Email == email
                   && p.IsActive == true
                   ).ToList();
        }

        /// <summary>
        /// Looks for history entries of the given user detail id whose OTP equals the supplied code
        /// and whose user has the given email. It returns the newest one, or null when nothing
        /// matches.
        /// </summary>
        public TrnOTPHistory GetOTPUserByEmailAndOTP(string email, string OTP, string tenantCode, int otpUserDetailId)
        {
            SetContext(tenantCode);
            var otpHistoryQuery = from c in _context.MstOTPUserDetails
                              join b in _context.TrnOTPHistory
                              on c.OTPUserDetailId equals b.OTPUserDetailId
                              where c.Email == email && b.OTP == OTP && b.OTPUserDetailId == otpUserDetailId
                              orderby b.CreatedOn descending
                              select new
                              {
                                  trnOTPHistoryId = b.TrnOTPHistoryId,
                                  createdOn = b.CreatedOn
                              };
            // Only TrnOTPHistoryId and CreatedOn are filled on the returned object; its other
            // properties keep their defaults.
            return otpHistoryQuery.Select(b => new TrnOTPHistory
            {
                TrnOTPHistoryId = b.trnOTPHistoryId,
                CreatedOn = b.createdOn,
            }).FirstOrDefault();
        }

        /// <summary>
        /// Adds one history row for the user detail id, stamped with the current UTC time, and
        /// saves it at once.
        /// </summary>
        public bool InsertTrnOTPHistory(string createdBy, int mstOTPUserDetailsId, string tenantCode, string OTP)
        {
            SetContext(tenantCode);
            var trnOTPHistoryNewEntity = new TrnOTPHistory()
            {
                OTPUserDetailId = mstOTPUserDetailsId,
                CreatedOn = DateTime.UtcNow,
                CreatedBy = createdBy,
                OTP = OTP
            };
            _context.Set<TrnOTPHistory>().Add(trnOTPHistoryNewEntity);
            _context.SaveChanges();
            return false;
        }

        /// <summary>
        /// Returns every OTP user row for the tenant, active or not.
        /// </summary>
        public List<MstOTPUserDetails> GetOTPUsers(string tenantCode)
        {
            SetContext(tenantCode);
            return _context.Set<MstOTPUserDetails>().ToList();
        }

        /// <summary>
        /// Inserts the new users and updates existing ones matched by email. The result is the two
        /// counts as "inserted|updated"; for example, 3 new entries and 2 matched updates give
        /// "3|2".
        /// </summary>
        public string UpdateOTPUsers(List<OTPUserDetails> newOTPUserList, List<OTPUserDetails> updateOTPUserList, string insertedBy, string tenantCode)
        {
            int insertedRecords = 0;
            int updatedRecords = 0;
            SetContext(tenantCode);
            List<MstOTPUserDetails> insertMstOTPUserDetailsList = new List<MstOTPUserDetails>();
            List<MstOTPUserDetails> editMstOTPUserDetailsList = new List<MstOTPUserDetails>();
            // The block runs when at least one entry has an email. Once it runs, every entry in
            // the list is inserted, including any without an email.
            if (newOTPUserList.Where(x => x.Email != null).ToList().Count > 0)
            {
                for (int i = 0; i < newOTPUserList.Count; i++)
                {
                    MstOTPUserDetails mstOTPUserDetails = new MstOTPUserDetails
                    {
                        Email = newOTPUserList[i].Email,
                        Phone = newOTPUserList[i].Phone,
                        IsActive = newOTPUserList[i].IsActive,
                        CreatedBy = insertedBy,
                        CreatedOn = DateTime.UtcNow,
                        ModifiedBy = insertedBy,
                        ModifiedOn = DateTime.UtcNow,
                        UserName = newOTPUserList[i].UserName
                    };
                    insertMstOTPUserDetailsList.Add(mstOTPUserDetails);
                    insertedRecords++;
                }
                // The whole batch is added and written with a single SaveChanges.
                _context.Set<MstOTPUserDetails>().AddRange(insertMstOTPUserDetailsList);
                _context.SaveChanges();
            }
            if (updateOTPUserList.Where(x => x.Email != null).ToList().Count > 0)
            {
                for (int i = 0; i < updateOTPUserList.Count; i++)
                {
                    // Each entry matches the first row with the same email. Entries with no
                    // matching row are skipped and not counted in updatedRecords.
                    MstOTPUserDetails mstOTPUserDetail = _context.MstOTPUserDetails.Where(x => x.Email == updateOTPUserList[i].Email).FirstOrDefault();
                    if (mstOTPUserDetail != null)
                    {
                        mstOTPUserDetail.Email = updateOTPUserList[i].Email;
                        // On update a null phone is stored as an empty string, while the insert
                        // path copies the phone as given.
                        mstOTPUserDetail.Phone = updateOTPUserList[i].Phone != null ? updateOTPUserList[i].Phone : string.Empty;
                        mstOTPUserDetail.IsActive = updateOTPUserList[i].IsActive;
                        mstOTPUserDetail.ModifiedBy = insertedBy;
                        mstOTPUserDetail.ModifiedOn = DateTime.UtcNow;
                        mstOTPUserDetail.UserName = updateOTPUserList[i].UserName;
                        editMstOTPUserDetailsList.Add(mstOTPUserDetail);
                        updatedRecords++;
                    }
                }
                // The rows were loaded through this context, so UpdateRange marks the changed
                // entities as modified before one SaveChanges writes them.
                _context.Set<MstOTPUserDetails>().UpdateRange(editMstOTPUserDetailsList);
                _context.SaveChanges();
            }

            return insertedRecords.ToString() + "|" + updatedRecords.ToString();
        }

        /// <summary>
        /// The method takes no tenant code, so it works on whatever tenant SetContext last
        /// selected. Null keys are skipped, and every row whose email equals a key is removed. The
        /// count adds the rows removed per key; for example, two rows sharing one email add 2.
        /// </summary>
        public int DeleteOTPUsers(List<string> delKeys)
        {
            int deletedRecords = 0;
            for (int i = 0; i < delKeys.Count; i++)
            {
                if (delKeys[i] != null)
                {
                    string strKey = delKeys[i];
                    List<MstOTPUserDetails> mstOTPUserDetails = _context.MstOTPUserDetails.Where(x => x.Email == strKey)?.ToList();
                    if (mstOTPUserDetails != null)
                    {
                        _context.Set<MstOTPUserDetails>().RemoveRange(mstOTPUserDetails);
                        // Saving once per key means rows removed for earlier keys stay deleted
                        // even if a later key's save throws.
                        _context.SaveChanges();
                        deletedRecords += mstOTPUserDetails.Count;
                    }
                }
            }
            return deletedRecords;
        }

        /// <summary>
        /// Returns the joined entry with the lowest ServiceId, or null when the tenant has none.
        /// The catch rethrows the exception unchanged.
        /// </summary>
        public AzureConfiguration GetAzureADSetup(string tenantCode, string currentUser)
        {
            try
            {
                return GetAzureADSetups(tenantCode).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public AzureConfiguration GetAzureADSetupByServiceID(string tenantCode, string currentUser, string serviceID)
        {
            try
            {
                // The filter runs in memory on the loaded list. A non-numeric serviceID throws
                // FormatException once an element is compared, and a null serviceID converts to 0.
                return GetAzureADSetups(tenantCode).FirstOrDefault(x => x.ServiceID == Convert.ToInt32(serviceID));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The inner join leaves out service rows that have no AD configuration row, and the
        /// reverse. A service with several configuration rows yields one entry per row, ordered by
        /// ServiceId.
        /// </summary>
        private List<AzureConfiguration> GetAzureADSetups(string tenantCode)
        {
            SetContext(tenantCode);
            // This is true only when the IsSMTPModernAuth setting's value is exactly the lowercase
            // text "true"; a missing key or any other value gives false. The same flag is copied
            // into every returned entry.
            bool isAzureAuthentication = _context.MstApplicationConfiguration.Where(x => x.Key == "IsSMTPModernAuth").Select(x => x.Value).FirstOrDefault() == "true";
            return (from s in _context.MstAzureServiceConfiguration
                    join a in _context.MstAzureAdconfiguration on s.ServiceId equals a.ServiceId
                    orderby s.ServiceId
                    select new AzureConfiguration
                    {
                        ServiceID = s.ServiceId,
                        AzureID = a.AzureId,
                        InstanceURL = a.InstanceUrl,
                        ServiceName = s.ServiceName,
                        TenantName = s.TenantName,
                        TenantID = s.TenantId,
                        PrimaryDomain = s.PrimaryDomain,
                        DomainName = a.DomainName,
                        ApplicationName = a.ApplicationName,
                        ClientID = a.ClientId,
                        ClientSecretID = a.ClientSecretId,
                        ClientSecretValue = a.ClientSecreatValue,
                        CallbackPath = a.CallbackPath,
                        SignedOutCallbackPath = a.SignedOutCallbackPath,
                        CreatedOn = a.CreatedOn,
                        CreatedBy = a.CreatedBy,
                        ModifiedOn = a.ModifiedOn,
                        ModifiedBy = a.ModifiedBy,
                        IsAzureAuthentication = isAzureAuthentication,
                        iOSRedirectURI = a.iOSRedirectURI,
                        AndroidRequest = a.AndroidRequest
                    }).ToList();
        }

        /// <summary>
        /// use to initiate from system
        /// </summary>
        public static Dictionary<string, List<MstApplicationConfiguration>> Appconfigs = new Dictionary<string, List<MstApplicationConfiguration>>();
    }

}
