/*
 * Builds the upload status report of forms transactions for one tenant. The constructor takes the
 * two generic repositories from DI and creates its own ConnectionSetting.
 * GetTransactionUploadStatus first uses that setting to open a tenant-specific LocalRepository. It
 * then loads the eInspection actions, every user of the tenant and the IDMEnabled setting. Only
 * after that does it filter, sort and map the transactions, matching each one against those
 * preloaded lists.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Master;
using eInspectionPlus.Model.Report;
using System;
using System.Collections.Generic;
using System.Linq;

namespace eInspectionPlus.Reports
{
    public class ReportsManager
    {
        /// <summary>
        /// Created once in the constructor and reused on each call to pick the context for the
        /// request's tenant.
        /// </summary>
        ConnectionSetting cs;
        private GenericRepository<TrnFormsTransaction> _repoFormsTrans;
        private GenericRepository<MstUser> _repoUser;
        /// <summary>
        /// Both repositories come from DI; Startup registers GenericRepository&lt;&gt; as an open
        /// generic, scoped per request.
        /// </summary>
        public ReportsManager(GenericRepository<TrnFormsTransaction> repoFormsTrans, GenericRepository<MstUser> repoUser)
        {
            try
            {
                _repoFormsTrans = repoFormsTrans;
                _repoUser = repoUser;
                cs = new ConnectionSetting();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The forms transactions of a company created between FromDate and ToDate, newest first, with their upload status:
        /// APP when the app has submitted the inspection, IDM when its documents are uploaded (only while IDMEnabled is on).
        /// </summary>
        public List<FileUploadStatusReport> GetTransactionUploadStatus(TransactionDetailsReq request, AppConfigManager appConfigManager)
        {
            try
            {
                // The context is chosen by the request's TenantCode, and a new one is opened on
                // every call.
                LocalRepository localRepo = new LocalRepository(cs.SetContext(request.TenantCode));
                // Functional points of the eInspection module; each transaction's ActivityNo is
                // matched against them for the Activity text, which stays null when no point
                // matches.
                List<MstNotifFunctionalPoint> actions = localRepo.GetActions(Convert.ToInt16(AppEnums.Module.eInspection));
                // All users of the tenant are loaded once before the query, so the per-row name
                // lookup does not go back to the repository.
                List<MstUser> users = _repoUser.GetAll(request.TenantCode).ToList();
                // The comparison is case-sensitive, so only the exact value "true" fills the IDM
                // column; any other value leaves it empty on every row.
                bool idmEnabled = appConfigManager.GetAppConfigByKey("IDMEnabled", request.TenantCode, request.CurrentUser, 0).Value == "true";

                // Both date bounds are inclusive. Status checks IsDocumentUploaded first, so a row
                // that is both uploaded and submitted reads "Uploaded". UserName matches CreatedBy
                // against each user id as text and falls back to the raw CreatedBy, e.g. CreatedBy
                // "42" with no user 42 shows "42".
                return _repoFormsTrans.GetWithFilter(request.TenantCode, x => x.Company == request.Company && x.CreatedOn >= request.FromDate && x.CreatedOn <= request.ToDate && !x.IsDelete)
                    .OrderByDescending(x => x.CreatedOn)
                    .Select(x => new FileUploadStatusReport
                    {
                        TransactionDate = x.CreatedOn,
                        Company = x.Company,
                        TransactionId = x.eInspectionId,
                        UserName = users.Where(u => u.UserId.ToString() == x.CreatedBy).Select(u => u.UserName).FirstOrDefault() ?? x.CreatedBy,
                        UnitNo = x.UnitNo,
                        Activity = actions.Where(a => a.FunctionalPointNo == x.ActivityNo).Select(a => a.FunctionalPointDescription).FirstOrDefault(),
                        Status = x.IsDocumentUploaded ? "Uploaded" : x.IsSubmited ? "Submitted" : "Pending",
                        APP = x.IsSubmited ? "Yes" : "No",
                        IDM = idmEnabled ? (x.IsDocumentUploaded ? "Yes" : "No") : string.Empty
                    }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
