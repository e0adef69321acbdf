/*
 * Keeps users' data for a tenant: their profile, their soft-deletable company and service-centre
 * assignment rows, mobile device tokens, employee images, and a session log that tracks open
 * logins. Most public methods first call SetContext with the tenant code and then query or change
 * _context, which the methods share. GetServiceCenterList and GetUserNameByPrefix skip that call,
 * so they run against whatever _context a prior call left set. Deletions are soft: they set
 * IsDelete, and the readers filter rows on IsDelete == false. The session methods treat a
 * TrnSessionLog row with an empty Reason as a login that is still open.
 */
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model;
using eInspectionPlus.Model.Master;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;

namespace eInspectionPlus.Data.Local
{
    public partial class LocalRepository
    {
        /// <summary>
        /// Upserts one assignment row, matched on the UserId, Company and ServiceCenter triple, and
        /// returns the tracked entity. If no row matches, it inserts a new one. It returns null
        /// when compSerDetails is null.
        /// </summary>
        public MstCompanyAndServiceCenterDetail UpdateCompServiceCenterDetails(MstCompanyAndServiceCenterDetail compSerDetails, string tenantCode)
        {
            try
            {               
                SetContext(tenantCode);
                if (compSerDetails != null)
                {
                    MstCompanyAndServiceCenterDetail dbCompSer = new MstCompanyAndServiceCenterDetail();
                    dbCompSer = _context.MstCompanyAndServiceCenterDetail
                                    .Where(x => x.UserId == compSerDetails.UserId &&
                                    x.Company == compSerDetails.Company && x.ServiceCenter == compSerDetails.ServiceCenter).FirstOrDefault();
                    // A matching row is updated even if it was soft-deleted, and IsDelete is reset
                    // to false, so re-adding an assignment brings the old row back instead of
                    // creating a duplicate.
                    if (dbCompSer != null)
                    {
                        dbCompSer.UserId = compSerDetails.UserId;
                        dbCompSer.Company = compSerDetails.Company;
                        dbCompSer.ServiceCenter = compSerDetails.ServiceCenter;
                        dbCompSer.DefaultCompany = compSerDetails.DefaultCompany;
                        dbCompSer.DefaultServiceCenter = compSerDetails.DefaultServiceCenter;
                        dbCompSer.IsDelete = false;
                        dbCompSer.ModifiedBy = compSerDetails.ModifiedBy;
                        // If ModifiedOn is null, the server's UTC time is used; for example, a
                        // request without a timestamp records DateTime.UtcNow.
                        dbCompSer.ModifiedOn = compSerDetails.ModifiedOn.HasValue ? compSerDetails.ModifiedOn.Value : DateTime.UtcNow;
                        _context.Set<MstCompanyAndServiceCenterDetail>().Update(dbCompSer);
                        _context.SaveChanges();
                    }
                    else
                    {
                        MstCompanyAndServiceCenterDetail insertCompSer = new MstCompanyAndServiceCenterDetail();
                        insertCompSer.UserId = compSerDetails.UserId;
                        insertCompSer.Company = compSerDetails.Company;
                        insertCompSer.ServiceCenter = compSerDetails.ServiceCenter;
                        insertCompSer.DefaultCompany = compSerDetails.DefaultCompany;
                        insertCompSer.DefaultServiceCenter = compSerDetails.DefaultServiceCenter;
                        insertCompSer.IsDelete = false;
                        // Audit fallback: when the caller gives no CreatedBy, the modifier becomes
                        // the creator, and the creation time becomes ModifiedOn, or UtcNow if
                        // ModifiedOn is null.
                        if (compSerDetails.CreatedBy != null)
                        {
                            insertCompSer.CreatedBy = compSerDetails.CreatedBy;
                            insertCompSer.CreatedOn = compSerDetails.CreatedOn;
                        }
                        else
                        {
                            insertCompSer.CreatedBy = compSerDetails.ModifiedBy;
                            insertCompSer.CreatedOn = compSerDetails.ModifiedOn.HasValue ? compSerDetails.ModifiedOn.Value : DateTime.UtcNow;
                        }
                        _context.Set<MstCompanyAndServiceCenterDetail>().Add(insertCompSer);
                        _context.SaveChanges();
                        // The inserted entity is returned so the caller sees the values as saved.
                        dbCompSer = insertCompSer;
                    }
                    return dbCompSer;
                }
                return null;
            }
            catch(Exception)
            {                
                throw;
            }
        }

        /// <summary>
        /// Copies the caller's values onto the existing user with that UserId and saves them.
        /// Nothing is inserted: for an unknown UserId it returns null without any change.
        /// </summary>
        public MstUser UpdateUserDetails(MstUser userDetails, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                if (userDetails != null)
                {
                    MstUser dbUser = _context.MstUser.Where(x => x.UserId == userDetails.UserId).FirstOrDefault();

                    if (dbUser != null)
                    {
                        dbUser.UserName = userDetails.UserName;
                        dbUser.EmployeeCode = userDetails.EmployeeCode;
                        dbUser.EmployeeName = userDetails.EmployeeName;
                        dbUser.RoleId = userDetails.RoleId;
                        dbUser.Culture = userDetails.Culture;
                        dbUser.TimeZone = userDetails.TimeZone;
                        dbUser.EmpCompany = userDetails.EmpCompany;
                        dbUser.RoleId = userDetails.RoleId;
                        dbUser.TechnicianType = userDetails.TechnicianType;
                        dbUser.Email = userDetails.Email;
                        dbUser.IsActive = userDetails.IsActive;
                        dbUser.IxberiaDistributerId = userDetails.IxberiaDistributerId;
                        dbUser.IxberiaUserId = userDetails.IxberiaUserId;
                        dbUser.MobileView = userDetails.MobileView;
                        dbUser.MobileDeviceToken = userDetails.MobileDeviceToken;
                        dbUser.MobileDeviceType = userDetails.MobileDeviceType;
                        dbUser.LastActivityDate = userDetails.LastActivityDate;
                        dbUser.ModifiedOn = userDetails.ModifiedOn;
                        dbUser.ModifiedBy = userDetails.ModifiedBy;
                        dbUser.EditionID = userDetails.EditionID;
                        dbUser.Shift = userDetails.Shift;
                        // InActiveDate is stamped only when the user is being deactivated. Setting
                        // a user back to active leaves the earlier InActiveDate in place.
                        if (!userDetails.IsActive)
                        {
                            dbUser.InActiveDate = userDetails.ModifiedOn;
                        }
                        dbUser.DefaultMenu = userDetails.DefaultMenu;
                        // The entity is tracked from the query above, so SaveChanges writes the
                        // changed columns without an explicit Update call.
                        _context.SaveChanges();
                    }
                    return dbUser;
                }
                return null;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Delete Service center details of User
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public void DeleteCompServiceCenterDetailsOfUser_old(int userId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Unlike the soft delete below, this removes the user's assignment rows
                // physically.
                var compSerDet = _context.MstCompanyAndServiceCenterDetail.Where(x => x.UserId == userId).ToList();
                _context.Set<MstCompanyAndServiceCenterDetail>().RemoveRange(compSerDet);
                _context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Soft-deletes every assignment row of the user by setting IsDelete and stamping
        /// ModifiedOn with UTC now. A user with no rows causes no writes.
        /// </summary>
        public void DeleteCompServiceCenterDetailsOfUser(int userId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                List<MstCompanyAndServiceCenterDetail> compSerDet = _context.MstCompanyAndServiceCenterDetail.Where(x => x.UserId == userId).Select(c => c).ToList();
                foreach (var r in compSerDet)
                {
                    if (r != null)
                    {
                        r.IsDelete = true;
                        r.ModifiedOn = DateTime.UtcNow;
                    }
                }
                _context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Soft-deletes the user found by primary key, then soft-deletes all of that user's
        /// assignment rows.
        /// </summary>
        public void DeleteUser(int id, string tenantCode, string deleteDate)
        {
            try
            {
                SetContext(tenantCode);               
                MstUser user = _context.Set<MstUser>().Find(id);
                if (user != null)
                {
                    user.IsDelete = true;
                    // Convert.ToDateTime parses with the current culture and throws
                    // FormatException for unparseable text. A null deleteDate yields
                    // DateTime.MinValue.
                    user.DeletedDate = Convert.ToDateTime(deleteDate);
                }
                // The user flag is saved before the assignment rows are touched, so a failure in
                // the second save leaves the user deleted while its rows stay active.
                _context.SaveChanges();

                // This runs even when no user was found for the id, so orphaned assignment rows
                // are still marked deleted.
                List<MstCompanyAndServiceCenterDetail> compSerDet = _context.MstCompanyAndServiceCenterDetail.Where(x => x.UserId == id).Select(c=>c).ToList();
                foreach(var r in compSerDet)
                {
                    if(r != null)
                    {
                        r.IsDelete = true;
                        r.ModifiedOn = DateTime.UtcNow;
                    }
                }
                _context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get CompanyAndService Center by UserId
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public IEnumerable<MstCompanyAndServiceCenterDetail> GetComServByUser(int userId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // This returns a deferred query. It runs only when enumerated, against _context as
                // it is at that time.
                return _context.Set<MstCompanyAndServiceCenterDetail>().Where(p => p.UserId == userId &&  p.IsDelete == false);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstCompanyAndServiceCenterDetail> GetServiceCenterList(int userId)
        {
            try
            {
                // The projection builds new, untracked objects that carry only Company,
                // ServiceCenter and the two default flags. UserId and the audit fields keep their
                // default values.
                return _context.MstCompanyAndServiceCenterDetail.Where(c => c.UserId == userId && c.IsDelete == false).Select(c => new MstCompanyAndServiceCenterDetail
                {
                    Company = c.Company,
                    ServiceCenter = c.ServiceCenter,
                    DefaultCompany = c.DefaultCompany,
                    DefaultServiceCenter = c.DefaultServiceCenter
                }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stores the user's mobile push token and device type. It returns null if the user does
        /// not exist.
        /// </summary>
        public MstUser UpdateDeviceToken(int userID, string token, string deviceType, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                var dbUser = _context.MstUser.FirstOrDefault(b => b.UserId == userID);
                if (dbUser != null)
                {
                    dbUser.MobileDeviceToken = token;
                    dbUser.MobileDeviceType = deviceType;
                    _context.SaveChanges();
                }
                return dbUser;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Validate User Name for autocomplete Feature
        /// <summary>
        /// Get UserId By Prefix -- Validate User Name autocomplete In UI
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="AdEnable"></param>
        /// <returns></returns>
        public IQueryable<MstUser> GetUserNameByPrefix(string prefix, bool AdEnable)
        {
            try
            {
                // Matches users whose UserName contains the prefix anywhere, not just at the
                // start. Deleted users are excluded. The AD flag must equal AdEnable, but super
                // admins are always included regardless of that flag. The result is a deferred
                // IQueryable.
                return _context.Set<MstUser>().Where(p => p.UserName.Contains(prefix) && p.IsDelete == false && (p.IsADUser == AdEnable || p.IsSuperAdmin == true));
            }
            catch(Exception)
            {
                throw;
            }
        }
        #endregion

        #region MultiSession
        /// <summary>
        /// Records session events through the Reason value. "logout", "sessionkilled" and
        /// "sessionclosed" close the user's first open row. "" and "sessionkilled" then add a new
        /// open row. Any other Reason changes nothing. It returns 1 whenever no exception occurs.
        /// </summary>
        public int InsertSessionData(TrnSessionLog trnSessionLog, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                if (trnSessionLog.Reason == "logout" || trnSessionLog.Reason == "sessionkilled" || trnSessionLog.Reason == "sessionclosed")
                {
                    // An open session is the user's row whose Reason is still empty. If the user
                    // has several, only the first match is closed.
                    var dbTrn = _context.TrnSessionLog.Where(b => b.UserName == trnSessionLog.UserName && b.Reason == "").FirstOrDefault();
                    if (dbTrn != null)
                    {
                        dbTrn.Reason = trnSessionLog.Reason;
                        // A "sessionclosed" event does not record where the logout came from, so
                        // the logout IP and host keep their stored values.
                        if (trnSessionLog.Reason != "sessionclosed")
                        {
                            dbTrn.LogoutIpaddress = trnSessionLog.LogoutIpaddress;
                            dbTrn.LogoutHostName = trnSessionLog.LogoutHostName;
                        }
                        dbTrn.LoginEndTime = trnSessionLog.LoginEndTime;
                    }
                }
                // After a "sessionkilled", the incoming log becomes the new open session. For
                // example, a kill event first closes the old row with reason "sessionkilled", then
                // inserts this object with Reason "" and LoginEndTime null.
                if (trnSessionLog.Reason =="" || trnSessionLog.Reason == "sessionkilled")
                {
                    // The incoming object is reset to the open-session shape, so CheckLoginExist
                    // will detect it.
                    trnSessionLog.Reason = "";
                    trnSessionLog.LogoutIpaddress = "";
                    trnSessionLog.LogoutHostName = "";
                    trnSessionLog.LoginEndTime = null;
                    _context.Set<TrnSessionLog>().Add(trnSessionLog);
                }
                // A single SaveChanges commits the close and the insert together.
                _context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
            return 1;
        }

        /// <summary>
        /// Returns 1 if the user name has a session row with an empty Reason, meaning a login not
        /// yet closed by InsertSessionData, and 0 otherwise.
        /// </summary>
        public int CheckLoginExist(string userName, string tenantCode)
        {
            int chkLogin = 0;
            try
            {
                SetContext(tenantCode);
                var dbTrn = _context.TrnSessionLog.Where(b => b.UserName == userName && b.Reason == "").FirstOrDefault();
                if (dbTrn != null)
                {
                    chkLogin = 1;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return chkLogin;
        }
        #endregion

        /// <summary>
        /// Returns the path and data of the active images for the employee code, wrapped in User
        /// objects with only those two fields set. If none exist, the list is empty.
        /// </summary>
        public List<eInspectionPlus.Model.Master.User> GetEmpImg(string tenantCode, string employeeCode)
        {
            try
            {
                SetContext(tenantCode);
                return _context.Set<MstEmployeeImage>().Where(p => p.EmployeeCode == employeeCode && p.IsActive == true).Select(m => new eInspectionPlus.Model.Master.User{
                         UserImgPath = m.ImagePath,
                         UserImgData = m.ImageData }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
