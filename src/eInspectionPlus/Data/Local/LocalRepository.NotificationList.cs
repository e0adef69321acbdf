/*
 * Builds a tenant-scoped, paged list of notification setups, joined with their module and
 * functional point, as a query of flat NotificationSetUp rows. Filtering happens before counting,
 * so the total reflects every matching row, while sorting and paging shape only the returned page.
 */
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Common;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace eInspectionPlus.Data.Local
{
    public partial class LocalRepository
    {
        /// <summary>
        /// The total is reported through totalCount, and the returned sequence holds only the
        /// requested page.
        /// </summary>
        public IQueryable<NotificationSetUp> GetNotifList(string tenantCode, SortExpression<NotificationSetUp> sortExpressions,
            out int totalCount, Expression<Func<NotificationSetUp, bool>> filter = null, int? pageNumber = null, int? pageSize = null)
        {
            try
            {
                // The tenant's context is selected before _context is read, so every following
                // query runs against that tenant.
                SetContext(tenantCode);

                // The functional point join matches on both FunctionalPointNo and ModuleId, so a
                // point is tied to its own module. Setups marked deleted and inactive functional
                // points are dropped.
                var itemsQueryDAL = _context.TrnNotifSetup
                .Join(_context.MstModule,
                tn => tn.ModuleId,
                m => m.ModuleId,
                (tn, m) => new { TN = tn, M = m })
                .Join(_context.MstNotifFunctionalPoint,
                tn => new { No = tn.TN.FunctionalPointId, tn.TN.ModuleId },
                f => new { No = f.FunctionalPointNo, f.ModuleId },
                (tn, f) => new { TN = tn.TN, F = f, M = tn.M })
                .Where(a => !a.TN.IsDelete && a.F.IsActive).Select(a => new NotificationSetUp
                {
                    NotifSetUpId = a.TN.NotifSetupId,
                    ModuleId = a.M.ModuleId,
                    ModuleName = a.M.ModuleName,
                    ActionId = a.F.FunctionalPointNo,
                    ActionName = a.F.FunctionalPointDescription,
                    IsDefault = a.TN.IsDefault,
                    Company = a.TN.Company,
                    ServiceCenter = a.TN.ServiceCenter,
                    CountryCode = a.TN.CountryCode,
                    EmailGenTo = a.TN.EmailGenTo,
                    EmailGenCc = a.TN.EmailGenCc,
                    SMSGenTo = a.TN.SmsgenTo,
                    SMSGenCc = a.TN.SmsgenCc,
                    CreatedOn = a.TN.CreatedOn,
                    CreatedBy = a.TN.CreatedBy,
                    ModifiedOn = a.TN.ModifiedOn,
                    ModifiedBy = a.TN.ModifiedBy,
                    IsDelete = a.TN.IsDelete,
                    BuiltIn = a.TN.BuiltIn
                });

                if (filter != null)
                    itemsQueryDAL = itemsQueryDAL.Where(filter);

                // Counting after the caller's filter but before sorting and paging gives the full
                // match count.
                totalCount = itemsQueryDAL.Count();

                // A null page number or size passes these checks, and only an explicit zero skips
                // sorting.
                if (sortExpressions != null && pageNumber != 0 && pageSize != 0)
                {
                    if (sortExpressions.SortDirection == System.ComponentModel.ListSortDirection.Ascending)
                        itemsQueryDAL = itemsQueryDAL.OrderBy(sortExpressions.SortBy);
                    else
                        itemsQueryDAL = itemsQueryDAL.OrderByDescending(sortExpressions.SortBy);

                    // ToList pulls the sorted rows into memory before skipping. For example, page
                    // 3 of size 10 skips 20 rows.
                    if (pageNumber != null)
                        itemsQueryDAL = itemsQueryDAL.ToList().Skip(((int)pageNumber - 1) * (int)pageSize).AsQueryable();
                }

                // Take works whether or not sorting ran, so without a sort the first rows come in
                // unspecified order.
                if (pageSize != null && pageSize != 0)
                    itemsQueryDAL = itemsQueryDAL.Take((int)pageSize);

                return itemsQueryDAL;
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, keeping its stack trace.
                throw;
            }
        }

    }
}
