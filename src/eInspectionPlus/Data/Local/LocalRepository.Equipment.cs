using System;
using System.Collections.Generic;
using System.Linq;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Application;

namespace eInspectionPlus.Data.Local
{
    public partial class LocalRepository
    {
        /// <summary>
        /// This function used for get the BHL share path template ({company}, {unitnumber}) of a company, module and kiosk.
        /// </summary>
        public string getBHLPathByComp(string company, string moduleId, string subModuleId, string kioskId)
        {
            try
            {
                // Matches on all four keys together. Returns null when no row matches.
                return _context.Set<MstBHLPath>().Where(x => x.Company == company && x.ModuleId == moduleId && x.SubModuleId == subModuleId && x.KioskId == kioskId)
                    .Select(x => x.Path).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used for get every BHL share path template, the folders that thumbnails may be read from.
        /// </summary>
        public List<string> getBHLPaths(string tenantCode)
        {
            try
            {
                // tenantCode is not used as a filter. Every stored path is returned, duplicates
                // included, in no set order.
                return _context.Set<MstBHLPath>().Select(x => x.Path).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used for get the URL of a service of the ERP integration service (BDE) for a company; empty when none is set.
        /// </summary>
        public MstBDEUrl getBDEUrl(string company, string serviceName, string tenantCode)
        {
            try
            {
                // When no row matches, this returns a new MstBDEUrl with default values instead of
                // null, so callers can read its properties without a null check.
                return _context.Set<MstBDEUrl>().Where(x => x.Company == company && x.ServiceName == serviceName).FirstOrDefault() ?? new MstBDEUrl();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used for get the functions (feature keys) of an activity, in their order.
        /// </summary>
        public List<Functionalities> getFunctionsByActivity(int activityNo, string tenantCode)
        {
            try
            {
                // Only active rows are returned, in ascending SequenceNo order.
                return _context.Set<MstActivityFunction>().Where(x => x.ActivityNo == activityNo && x.IsActive).OrderBy(x => x.SequenceNo)
                    .Select(x => new Functionalities { FunctionName = x.FunctionName, SequenceNo = x.SequenceNo, FeatureKey = x.FeatureKey }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used for get which activities a rental line status allows.
        /// </summary>
        public List<MstActivityLineStatusMapping> getActivityLineStatusMapping(string tenantCode)
        {
            try
            {
                return _context.Set<MstActivityLineStatusMapping>().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used for get the rental status answers of a transaction and the previous activity on the same rental line.
        /// </summary>
        public RentalQuestionAnswer GetQuesAns(string transactionId, string rentalContractNo, string rentalPositionNo, string tenantCode)
        {
            try
            {
                TrnFormsTransaction trn = GetFormsTransaction(transactionId);
                // Null when the transaction does not exist or is marked deleted, because
                // GetFormsTransaction skips rows whose IsDelete is true.
                if (trn == null)
                    return null;
                // The previous activity is the latest non-deleted transaction on the same
                // contract, position and unit with a smaller eInspectionId. Example: for current
                // id 17, with ids 10, 14 and 17 on the line, it picks 14.
                TrnFormsTransaction prev = _context.Set<TrnFormsTransaction>().Where(p => p.RentalContractNo == rentalContractNo && p.RentalPositionNo == rentalPositionNo
                    && p.UnitNo == trn.UnitNo && p.eInspectionId < trn.eInspectionId && p.IsDelete != true).OrderByDescending(p => p.eInspectionId).FirstOrDefault();
                // transactionId must be numeric, or Convert.ToInt32 throws FormatException.
                int txId = Convert.ToInt32(transactionId);
                // 0 stands for "no previous transaction". The answer lookup below then searches
                // for TransactionId 0.
                int prevTxId = prev == null ? 0 : Convert.ToInt32(prev.eFormsTransactionId);
                TrnRentalQuestionAnswer questionAnswer = _context.Set<TrnRentalQuestionAnswer>().FirstOrDefault(q => q.TransactionId == txId);
                TrnRentalQuestionAnswer prevQuestionAnswer = _context.Set<TrnRentalQuestionAnswer>().FirstOrDefault(q => q.TransactionId == prevTxId);
                // When an answer row is missing, its data and message come back null and its
                // status flags come back false.
                return new RentalQuestionAnswer
                {
                    TransactionId = txId,
                    UnitNo = trn.UnitNo,
                    Activity = trn.ActivityNo.ToString(),
                    PrevActivity = prev == null ? 0 : prev.ActivityNo,
                    PrevActivityTransId = prevTxId,
                    PrevActivityStatus = prevQuestionAnswer != null && prevQuestionAnswer.IsStatusUpdated,
                    QuestionAnswerData = questionAnswer?.QuestionAnswerData,
                    ErrorMessage = questionAnswer?.ErrorMessage,
                    IsStatusUpdated = questionAnswer != null && questionAnswer.IsStatusUpdated
                };
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used for save the rental status answers, message and ERP inspection number of a transaction.
        /// </summary>
        public void SaveQuestionAnswerData(int transactionId, string inspectionNo, string message, string questionAnswerStack, bool isStatusUpdated, string tenantCode)
        {
            try
            {
                TrnRentalQuestionAnswer questionAnswer = _context.Set<TrnRentalQuestionAnswer>().FirstOrDefault(q => q.TransactionId == transactionId);
                // Upsert. A new row is added only when none exists for this transaction id.
                // Otherwise the existing row's four fields are overwritten.
                if (questionAnswer == null)
                {
                    questionAnswer = new TrnRentalQuestionAnswer { TransactionId = transactionId };
                    _context.Set<TrnRentalQuestionAnswer>().Add(questionAnswer);
                }
                questionAnswer.eXtendInspectionNo = inspectionNo;
                questionAnswer.ErrorMessage = message;
                questionAnswer.QuestionAnswerData = questionAnswerStack;
                questionAnswer.IsStatusUpdated = isStatusUpdated;
                // A single SaveChanges writes either the insert or the update.
                _context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
