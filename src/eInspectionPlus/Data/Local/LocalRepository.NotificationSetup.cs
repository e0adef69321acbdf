/*
 * Data access for notification setup inside the LocalRepository partial class. It lists
 * notification templates joined with their module, functional point and recipient lookups, with
 * filtering, sorting and paging. It also reads, updates and soft-deletes notification setups and
 * their advanced per-recipient channel rows. All methods share _context, which SetContext points
 * at a tenant. Only GetTemplateList, the updates and the deletes call SetContext; the other reads
 * run against whichever tenant the context was last set to. Deletes only set an IsDelete flag and
 * a DeletedDate, and a parent setup and its advanced rows are flagged by two separate calls.
 */
namespace eInspectionPlus.Data.Local
{
    using eInspectionPlus.Data.Local.Models;
    using eInspectionPlus.Model.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using eInspectionPlus.Model;

    public partial class LocalRepository
    {
        /// <summary>
        /// Returns an IQueryable of TemplateSetUp, with totalCount set to the number of matching
        /// rows before paging. Paging is applied only when pageSize is given.
        /// </summary>
        public IQueryable<TemplateSetUp> GetTemplateList(string tenantCode, SortExpression<TemplateSetUp> sortExpressions, out int totalCount, Expression<Func<TemplateSetUp, bool>>? filter = null, int? pageNumber = null, int? pageSize = null)
        {
            try
            {
                // Must run before the query is built, because the query reads the tenant's tables
                // from _context.
                SetContext(tenantCode);
                // Inner joins drop any template whose module, functional point or send-to row is
                // missing. The functional point is matched on both its number and its module id.
                // Deleted templates and inactive functional points are excluded.
                var templateNotifResult = (from tn in _context.TrnNotifTemplateSetup
                                           join m in _context.MstModule on tn.ModuleId equals m.ModuleId
                                           join f in _context.MstNotifFunctionalPoint on new { No = tn.FunctionalPointNo, tn.ModuleId } equals new { No = f.FunctionalPointNo, f.ModuleId }
                                           join s in _context.MstNotifSendTo on tn.SendToId equals s.SendToId
                                           where tn.IsDelete == false && f.IsActive == true
                                           select new
                                           {
                                               tn.TemplateSetupId,
                                               m.ModuleId,
                                               m.ModuleName,
                                               f.FunctionalPointNo,
                                               f.FunctionalPointDescription,
                                               tn.IsDefault,
                                               tn.Culture,
                                               tn.Company,
                                               tn.ServiceCenter,
                                               tn.Type,
                                               s.SendToId,
                                               s.SendToName,
                                               tn.IsSummarized,
                                               tn.Subject,
                                               tn.Body,
                                               tn.IsDelete,
                                               tn.IsActive,
                                               CreatedOn = tn.CreatedOn,
                                               CreatedBy = tn.CreatedBy,
                                               ModifiedOn = tn.ModifiedOn,
                                               ModifiedBy = tn.ModifiedBy,
                                               tn.BuiltIn
                                           }).Select(a => new TemplateSetUp
                                           {
                                               TemplateSetUpId = a.TemplateSetupId,
                                               ModuleId = a.ModuleId,
                                               ModuleName = a.ModuleName,
                                               ActionId = a.FunctionalPointNo,
                                               ActionName = a.FunctionalPointDescription,
                                               IsDefault = a.IsDefault,
                                               LanguageCode = a.Culture,
                                               Company = a.Company,
                                               ServiceCenter = a.ServiceCenter,
                                               Type = a.Type,
                                               SendToId = a.SendToId,
                                               SendToName = a.SendToName,
                                               IsSummarized = a.IsSummarized,
                                               Subject = a.Subject,
                                               TemplateBody = a.Body,
                                               IsDelete = a.IsDelete,
                                               IsActive = a.IsActive,
                                               CreatedOn = a.CreatedOn,
                                               CreatedBy = a.CreatedBy,
                                               ModifiedOn = a.ModifiedOn,
                                               ModifiedBy = a.ModifiedBy,
                                               BuiltIn = a.BuiltIn
                                           });
                // The filter is written against TemplateSetUp, so it applies to the projected
                // names, for example LanguageCode rather than Culture.
                if (filter != null)
                    templateNotifResult = templateNotifResult.Where(filter);
                // Counted after filtering but before sorting and paging, so callers get the full
                // total for the pager.
                totalCount = templateNotifResult.Count();
                // A null pageNumber or pageSize still passes the != 0 checks, because comparing a
                // null nullable int with 0 gives false for == and true for !=.
                if (sortExpressions != null && pageNumber != 0 && pageSize != 0)
                {
                    // SortBy is a key expression over TemplateSetUp, and SortDirection chooses the
                    // ascending or descending order.
                    var resultSortExp = sortExpressions.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? templateNotifResult.OrderBy(sortExpressions.SortBy) : templateNotifResult.OrderByDescending(sortExpressions.SortBy);
                    if (pageNumber.HasValue)
                        templateNotifResult = resultSortExp.ToList().Skip((pageNumber.Value - 1) * pageSize.Value).AsQueryable();
                    else
                        templateNotifResult = resultSortExp;
                }
                // Without a sort expression this still limits the result to the first pageSize
                // rows, in unsorted order.
                if (pageSize.HasValue && pageSize != 0) templateNotifResult = templateNotifResult.Take(pageSize.Value);
                return templateNotifResult;
            }
            catch (Exception)
            {
                // Rethrows the same exception with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Returns every non-deleted setup for one functional point within one module, or an empty
        /// list when none match.
        /// </summary>
        public List<TrnNotifSetup> GetNotifSetup(int functionalNo, short moduleId)
        {
            try
            {
                // !p.IsDelete == true keeps rows whose IsDelete is false.
                return _context.Set<TrnNotifSetup>().Where(p => p.FunctionalPointId == functionalNo && p.ModuleId == moduleId && !p.IsDelete == true).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Lists the advanced rows that belong to one notification setup and are not deleted.
        /// </summary>
        public List<TrnNotifSetupAdvanced> GetNotifSetupAdv(int notifSetupId)
        {
            try
            {
                return _context.Set<TrnNotifSetupAdvanced>().Where(p => p.NotifSetupId == notifSetupId && !p.IsDelete == true).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Finds templates by functional point and module. The overload below finds them by the
        /// template's own id.
        /// </summary>
        public List<TrnNotifTemplateSetup> GetNotifTemplateSetupByFP(int functionalNo, short moduleId)
        {
            try
            {
                return _context.Set<TrnNotifTemplateSetup>().Where(p => p.FunctionalPointNo == functionalNo && p.ModuleId == moduleId && !p.IsDelete == true).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns a list even though at most one row is expected per id, so an empty list means
        /// not found.
        /// </summary>
        public List<TrnNotifTemplateSetup> GetNotifTemplateSetupByFP(int templateSetupId)
        {
            try
            {
                return _context.Set<TrnNotifTemplateSetup>().Where(p => p.TemplateSetupId == templateSetupId && !p.IsDelete == true).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the tracked entity after saving, or null when no setup has that id, in which
        /// case nothing is saved.
        /// </summary>
        public TrnNotifSetup UpdateNotifSetUp(NotificationSetUp tempSetUp)
        {
            try
            {
                SetContext(tempSetUp.TenantCode);
                // NotifSetUpId on the input identifies the row to update. Only the recipient and
                // audit fields below change.
                var notifSetup = _context.TrnNotifSetup.Where(w => (w.NotifSetupId == tempSetUp.NotifSetUpId)).FirstOrDefault();
                if (notifSetup != null)
                {
                    notifSetup.EmailGenTo = tempSetUp.EmailGenTo;
                    notifSetup.EmailGenCc = tempSetUp.EmailGenCc;
                    // The input names use SMSGen while the entity uses SmsgenTo and SmsgenCc, so
                    // each is mapped by hand.
                    notifSetup.SmsgenTo = tempSetUp.SMSGenTo;
                    notifSetup.SmsgenCc = tempSetUp.SMSGenCc;
                    notifSetup.ModifiedBy = tempSetUp.ModifiedBy;
                    notifSetup.ModifiedOn = tempSetUp.ModifiedOn;
                    _context.SaveChanges();
                }
                return notifSetup;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns null when the input is null or when no advanced row has its NotifSetupAdvId.
        /// Otherwise it returns the saved, tracked entity.
        /// </summary>
        public TrnNotifSetupAdvanced UpdateNotifAdvSetUp(TrnNotifSetupAdvanced trnNotifAdv, string tenantCode)
        {
            try
            {
                // Runs before the null check, so the tenant context is switched even when the call
                // returns null.
                SetContext(tenantCode);
                if (trnNotifAdv == null)
                {
                    return null;
                }
                var advTempResult = _context.TrnNotifSetupAdvanced.Where(w => (w.NotifSetupAdvId == trnNotifAdv.NotifSetupAdvId)).FirstOrDefault();
                if (advTempResult != null)
                {
                    // NotifSetupId is copied as well, so an update can move the advanced row to a
                    // different parent setup.
                    advTempResult.NotifSetupId = trnNotifAdv.NotifSetupId;
                    advTempResult.SendToId = trnNotifAdv.SendToId;
                    advTempResult.Email = trnNotifAdv.Email;
                    advTempResult.EmailTime = trnNotifAdv.EmailTime;
                    advTempResult.EmailIsSum = trnNotifAdv.EmailIsSum;
                    advTempResult.Sms = trnNotifAdv.Sms;
                    advTempResult.Smstime = trnNotifAdv.Smstime;
                    advTempResult.SmsisSum = trnNotifAdv.SmsisSum;
                    advTempResult.Push = trnNotifAdv.Push;
                    advTempResult.PushTime = trnNotifAdv.PushTime;
                    advTempResult.PushIsSum = trnNotifAdv.PushIsSum;
                    advTempResult.ModifiedBy = trnNotifAdv.ModifiedBy;
                    advTempResult.ModifiedOn = trnNotifAdv.ModifiedOn;
                    _context.SaveChanges();
                }
                return advTempResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Soft-deletes one setup found by primary key. Its advanced rows are flagged separately by
        /// DeleteNotifAdvSetUp.
        /// </summary>
        public void DeleteNotifSetUp(int id, string tenantCode, string deleteDate)
        {
            try
            {
                SetContext(tenantCode);
                var result = _context.Set<TrnNotifSetup>().Find(id);
                if (result != null)
                {
                    result.IsDelete = true;
                    // Convert.ToDateTime parses with the current culture and throws
                    // FormatException on text it cannot read. A null string becomes
                    // DateTime.MinValue.
                    result.DeletedDate = Convert.ToDateTime(deleteDate);
                }
                // Runs even when no row was found, so any other pending changes tracked by the
                // context are saved here as well.
                _context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Here id is the parent NotifSetupId, not an advanced row id. Every advanced row under
        /// that setup gets flagged.
        /// </summary>
        public void DeleteNotifAdvSetUp(int id, string tenantCode, string deleteDate)
        {
            try
            {
                SetContext(tenantCode);
                // Rows already marked deleted are not filtered out, so their DeletedDate is reset
                // to this date.
                var advresult = _context.TrnNotifSetupAdvanced.Where(w => (w.NotifSetupId == id)).ToList();
                if (advresult.Count() > 0)
                {
                    for (int i = 0; i < advresult.Count(); i++)
                    {
                        advresult[i].IsDelete = true;
                        advresult[i].DeletedDate = Convert.ToDateTime(deleteDate);
                        // Saving inside the loop commits each row on its own. If a later parse or
                        // save fails, the rows before it stay deleted.
                        _context.SaveChanges();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the first non-deleted setup matching all five keys, or null when none exists.
        /// This lets callers detect a duplicate before inserting.
        /// </summary>
        public TrnNotifSetup CheckNotifTempExists(short moduleId, int funcPtId, string company, string serviceCen, bool isDefault)
        {
            try
            {
                return _context.Set<TrnNotifSetup>().Where(d => d.IsDelete == false).FirstOrDefault(p => p.ModuleId == moduleId && p.FunctionalPointId == funcPtId && p.Company == company && p.IsDefault == isDefault && p.ServiceCenter == serviceCen);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public TrnFormsTransaction GetFormsTransaction(string transactionId)
        {
            try
            {
                // This uses != true rather than == false, so it keeps every row whose IsDelete is
                // not true. The result is null when no transaction matches.
                return _context.Set<TrnFormsTransaction>().FirstOrDefault(p => p.eFormsTransactionId == transactionId && p.IsDelete != true);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
