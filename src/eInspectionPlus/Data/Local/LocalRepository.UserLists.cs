/*
 * Reads user and user-mapping data for the local repository, returning projected lists or entities
 * rather than live queries. The tenant-scoped methods first call SetContext with the tenant code
 * and then query the shared _context field, so that call must come before any query.
 * GetIxberiaDistributors skips this step and queries whatever context _context currently holds.
 * Every method rethrows any exception unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eInspectionPlus.Data.Local.Interfaces;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.LocalDbNames;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace eInspectionPlus.Data.Local
{
    public partial class LocalRepository
    {
        /// <summary>
        /// Returns the active, non-deleted users mapped to a company, and optionally to one service
        /// center in it. Each result carries every non-deleted company and service-center mapping
        /// of that user in MappedDetails. With a null serviceCenter the result has one entry per
        /// user. With a value it has one entry per matching mapping row. Example: a user mapped to
        /// (C1, SC1) and (C1, SC2) appears once for company C1 with no service center, and once for
        /// C1 with SC1.
        /// </summary>
        public List<EmployeeSCDetails> GetAllUsersForCompSC(string company, string serviceCenter, string tenantCode)
        {
            try
            {
                // The tenant context must be selected before either query reads _context.
                SetContext(tenantCode);
                // In the null branch, Distinct removes the repeats the join creates for a user
                // with several service centers in the company. ToList then runs the query, and the
                // following Select builds the results in memory. Each of those users triggers a
                // separate MappedDetails query.
                return serviceCenter == null ?

                          (from U in _context.MstUser
                           join CSC in _context.MstCompanyAndServiceCenterDetail on U.UserId equals CSC.UserId
                           where (CSC.Company == company && CSC.IsDelete == false && U.IsDelete == false && U.IsActive == true)
                           select U).Distinct().ToList().Select(a => new EmployeeSCDetails
                           {
                               // Company comes from the parameter and ServiceCenter is left null
                               // because this branch is not tied to one mapping row. A null
                               // EmployeeName becomes an empty string.
                               EmployeeCode = a.EmployeeCode,
                               EmployeeName = a.EmployeeName ?? string.Empty,
                               EmailId = a.Email,
                               UserId = a.UserId,
                               UserName = a.UserName,
                               IsSuperAdmin = a.IsSuperAdmin,
                               Company = company,
                               ServiceCenter = null,
                               MappedDetails = _context.MstCompanyAndServiceCenterDetail.Where(sc => sc.UserId == a.UserId && sc.IsDelete == false)
                                                                                         .Select(sc => new ServiceCenter
                                                                                         {
                                                                                             Company = sc.Company,
                                                                                             DefaultCompany = sc.DefaultCompany,
                                                                                             ServCntr = sc.ServiceCenter,
                                                                                             DefaultServiceCenter = sc.DefaultServiceCenter
                                                                                         }).ToList()
                           }).ToList()
                        :

                          (from U in _context.MstUser
                           join CSC in _context.MstCompanyAndServiceCenterDetail on U.UserId equals CSC.UserId
                           where (CSC.Company == company && CSC.ServiceCenter == serviceCenter && CSC.IsDelete == false && U.IsDelete == false && U.IsActive == true)
                           select new EmployeeSCDetails
                           {
                               // In this branch the projection is part of the query itself.
                               // Company and ServiceCenter are taken from the matched mapping row,
                               // and MappedDetails is still built from all of the user's
                               // non-deleted mappings, not only the matched one.
                               EmployeeCode = U.EmployeeCode,
                               EmployeeName = U.EmployeeName ?? string.Empty,
                               EmailId = U.Email,
                               UserId = U.UserId,
                               UserName = U.UserName,
                               IsSuperAdmin = U.IsSuperAdmin,
                               Company = CSC.Company,
                               ServiceCenter = CSC.ServiceCenter,
                               MappedDetails = _context.MstCompanyAndServiceCenterDetail.Where(sc => sc.UserId == U.UserId && sc.IsDelete == false)
                                                                                         .Select(sc => new ServiceCenter
                                                                                         {
                                                                                             Company = sc.Company,
                                                                                             DefaultCompany = sc.DefaultCompany,
                                                                                             ServCntr = sc.ServiceCenter,
                                                                                             DefaultServiceCenter = sc.DefaultServiceCenter
                                                                                         }).ToList()
                           }).ToList();

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a query of non-deleted users, applies the optional filter, counts the matches,
        /// then optionally sorts and pages before running it. Users with IsSuperAdmin true are left
        /// out unless isSuperAdmin is true.
        /// </summary>
        public IEnumerable<UserDetails> GetAllUsers(string tenantCode, SortExpression<UserDetails> sortExpressions, out int totalCount,
            System.Linq.Expressions.Expression<Func<UserDetails, bool>> filter = null, int? pageNumber = null, int? pageSize = null, bool isSuperAdmin = false)
        {
            try
            {
                SetContext(tenantCode);
                // The role and edition joins are left joins through DefaultIfEmpty. A user with no
                // matching role or edition is still returned, with RoleName or Edition coming back
                // empty.
                IQueryable<UserDetails> users = from u in _context.MstUser
                                                join r in _context.MstRole on u.RoleId equals r.RoleId into roles
                                                from r in roles.DefaultIfEmpty()
                                                join e in _context.MstEditions on u.EditionID equals e.EditionID into editions
                                                from e in editions.DefaultIfEmpty()
                                                where !u.IsDelete && (isSuperAdmin || u.IsSuperAdmin != true)
                                                select new UserDetails
                                                {
                                                    UserId = u.UserId,
                                                    UserName = u.UserName,
                                                    PrincipalName = u.PrincipalName,
                                                    EmployeeCode = u.EmployeeCode,
                                                    EmployeeName = u.EmployeeName,
                                                    Email = u.Email,
                                                    RoleId = u.RoleId,
                                                    RoleName = r.RoleName,
                                                    Culture = u.Culture,
                                                    TimeZone = u.TimeZone,
                                                    EmpCompany = u.EmpCompany,
                                                    TechnicianType = u.TechnicianType,
                                                    Shift = u.Shift,
                                                    EditionId = u.EditionID,
                                                    Edition = e.EditionDesc,
                                                    IxberiaDistributerId = u.IxberiaDistributerId,
                                                    IxberiaUserId = u.IxberiaUserId,
                                                    MobileView = u.MobileView,
                                                    MobileDeviceToken = u.MobileDeviceToken,
                                                    MobileDeviceType = u.MobileDeviceType,
                                                    IsActive = u.IsActive,
                                                    IsSuperAdmin = u.IsSuperAdmin,
                                                    IsADUser = u.IsADUser,
                                                    IsAzureADUser = u.IsAzureADUser,
                                                    DefaultMenu = u.DefaultMenu,
                                                    LastActivityDate = u.LastActivityDate,
                                                    CreatedOn = u.CreatedOn,
                                                    CreatedBy = u.CreatedBy,
                                                    ModifiedOn = u.ModifiedOn,
                                                    ModifiedBy = u.ModifiedBy
                                                };
                // The filter is written against UserDetails, so it applies to the projected fields
                // rather than the MstUser columns.
                if (filter != null)
                    users = users.Where(filter);

                // totalCount is taken after filtering but before paging, so it gives the full
                // number of matches, not the size of the returned page.
                totalCount = users.Count();

                // Sorting uses only the single key in SortBy. When no sort expression is given,
                // the order is whatever the query returns.
                if (sortExpressions != null)
                {
                    users = sortExpressions.SortDirection == System.ComponentModel.ListSortDirection.Ascending
                        ? users.OrderBy(sortExpressions.SortBy) : users.OrderByDescending(sortExpressions.SortBy);
                }
                // Paging applies only when both values are present and non-zero, and page numbers
                // start at 1. Example: pageNumber 3 with pageSize 20 skips 40 rows and takes the
                // next 20.
                if (pageNumber != null && pageNumber != 0 && pageSize != null && pageSize != 0)
                    users = users.Skip(((int)pageNumber - 1) * (int)pageSize).Take((int)pageSize);

                // The query runs here, so the caller gets a materialized list instead of a
                // deferred query.
                return users.ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the distributors not marked IsDeleted, ordered by Distributor name. It uses the
        /// current _context without selecting a tenant first.
        /// </summary>
        public IEnumerable<MstIxberiaDistributor> GetIxberiaDistributors()
        {
            try
            {
                return _context.MstIxberiaDistributor.Where(x => !x.IsDeleted).OrderBy(x => x.Distributor).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the non-deleted users linked to an authorized-app row whose client id and secret
        /// key both equal the given values. The result is empty when nothing matches, and can hold
        /// several users if several app rows match.
        /// </summary>
        public IEnumerable<MstUser> GetAuthrizedUser(string clientId, string clientSecretKey, string tenantCode)
        {
            try
            {
                // The tenant must be selected first, because both the app rows and the user rows
                // are read from the tenant's context.
                SetContext(tenantCode);
                return (from a in _context.MstAuthorizedApps
                        join u in _context.MstUser on a.UserId equals u.UserId
                        where a.ClientId == clientId && a.ClientSecretKey == clientSecretKey && !u.IsDelete
                        select u).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
