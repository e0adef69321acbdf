/*
 * Creates ERP service orders for inspection form transactions and checks whether a usable one
 * already exists for a unit and activity. GenerateServiceOrder reads tenant application
 * configuration to decide whether ERP creation is on and picks job-code settings by activity
 * number. It then calls BDEManager to create the order, and either stamps the order number on the
 * transaction or records the failure and sends an error notification. CheckIfServiceOrderExists
 * finds a prior transaction carrying a service order, reads its status through a stored procedure
 * on the master database, and builds localized messages. Each method builds its own
 * LocalRepository from the tenant code through the shared ConnectionSetting.
 */
using eInspectionPlus.BDE.Equipment;
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Master;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Notification;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace eInspectionPlus.Service
{
    public class ServiceOrderManager
    {
        /// <summary>
        /// Assigned only inside CheckIfServiceOrderExists, so it is replaced on each call to that
        /// method.
        /// </summary>
        TenantHelper tenantHelper;
        /// <summary>
        /// Shared by all three methods to build the tenant-specific context for LocalRepository.
        /// </summary>
        ConnectionSetting cs = new ConnectionSetting();
        private readonly GenericRepository<TrnFormsTransaction> _trnFormsTransaction;
        private readonly GenericRepository<MstUser> _mstUser;

        /// <summary>
        /// The repositories are kept so the service order number can be saved and so
        /// NotificationManager can be built with the same repositories on failure.
        /// </summary>
        public ServiceOrderManager(GenericRepository<TrnFormsTransaction>
            trnFormsTransaction, GenericRepository<MstUser> mstUser)
        {
            _trnFormsTransaction = trnFormsTransaction;
            _mstUser = mstUser;
        }

        /// <summary>
        /// Returns an empty ServiceOrderDetails when ERP creation is disabled or the user answered
        /// "no". TransactionError is set when the transaction is missing, and ServiceOrderMessage
        /// is set when the order fails or job-code settings are missing.
        /// </summary>
        public ServiceOrderDetails GenerateServiceOrder(string transactionId
            , string userName, string tenantCode, string userAction)
        {
            try
            {

                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
               List<MstApplicationConfiguration> listAppConfig = localRepository
                    .GetAllAppConfigDetails(tenantCode, userName);
                // Convert.ToBoolean turns a missing key (null) into false, so creation stays off
                // unless "socreationinerp" is configured; text that is not a boolean throws
                // FormatException.
                bool autoGenerateWorkord = Convert.ToBoolean(listAppConfig
                    .Where(x => x.Key.Trim().ToLower() == "socreationinerp")
                    .Select(x => x.Value).FirstOrDefault());

                ServiceOrderDetails serviceOrderDetails = new ServiceOrderDetails();
                if (autoGenerateWorkord)
                {
                    //Get TransFOrms
                    TrnFormsTransaction trnFormsTrans = localRepository
                        .GetFormsTransaction(transactionId);

                    // With no transaction, nothing is saved and only the error flag is returned.
                    if (trnFormsTrans == null)
                    {
                        serviceOrderDetails.TransactionError = true;
                    }
                    else if (userAction.ToLower() == "no")
                    {
                        // A declined action is still recorded in history as unsuccessful, with no
                        // order number or message, and the ERP is not called.
                        localRepository.SaveServiceOrderHistory(trnFormsTrans
                            , userAction, "", "", false, tenantCode);
                    }
                    else
                    {
                        // Builds the configuration keys for the chargeable and non-chargeable job
                        // codes from company and activity (1 check-in, 2 inspection, 3 checkout);
                        // for example company "C1" with ActivityNo 2 gives
                        // "C1_inspection_chargeablejobcodeid".
                        string strCJC = string.Empty, strNCJC = string.Empty;
                        if (trnFormsTrans.ActivityNo == 1)
                        {
                            strCJC = trnFormsTrans.Company + "_checkin_chargeablejobcodeid";
                            strNCJC = trnFormsTrans.Company + "_checkin_nonchargeablejobcodeid";
                        }
                        else if (trnFormsTrans.ActivityNo == 2)
                        {
                            strCJC = trnFormsTrans.Company + "_inspection_chargeablejobcodeid";
                            strNCJC = trnFormsTrans.Company + "_inspection_nonchargeablejobcodeid";
                        }
                        else if (trnFormsTrans.ActivityNo == 3)
                        {
                            strCJC = trnFormsTrans.Company + "_checkout_chargeablejobcodeid";
                            strNCJC = trnFormsTrans.Company + "_checkout_nonchargeablejobcodeid";
                        }

                        // Keys are trimmed and lowercased on both sides, so the match ignores case
                        // and surrounding spaces.
                        string charJobCodeId = listAppConfig.Where(x => x.Key.Trim().ToLower() == strCJC.ToLower())
                            .Select(x => x.Value).FirstOrDefault();
                        string nonChargJobCodeId = listAppConfig.Where(x => x.Key.Trim().ToLower() == strNCJC.ToLower())
                            .Select(x => x.Value).FirstOrDefault();
                        // The company's "EnabledWOA" URL is both a required setting for the ERP
                        // call below and an argument passed to CreateServiceOrder.
                        string enabledWOA = localRepository.getBDEUrl(trnFormsTrans.Company, "EnabledWOA"
                            , tenantCode).URL;

                        MstUser user = new MstUser();
                        // The user's culture selects the localization set, and the same user
                        // supplies ModifiedBy, email and time zone later on.
                        user = localRepository.GetUserByUserName(userName, tenantCode).FirstOrDefault();
                        LocalizationManager localizationManager = new LocalizationManager();
                        List<Localization> localization = new List<Localization>();
                        localization = localizationManager.GetLocalization(user.Culture.Trim(), tenantCode);

                        // All three settings must be present to call the ERP; Convert.ToInt32
                        // throws FormatException if a job code ID is not numeric.
                        if (!String.IsNullOrEmpty(enabledWOA) && !String.IsNullOrEmpty(charJobCodeId) && !String.IsNullOrEmpty(nonChargJobCodeId))
                        {
                            BDEManager bdeManager = new BDEManager();
                            serviceOrderDetails = bdeManager.CreateServiceOrder(trnFormsTrans.eInspectionId,
                                trnFormsTrans.UnitNo, trnFormsTrans.Company, trnFormsTrans.ServiceCenter,
                                enabledWOA, (Convert.ToInt32(charJobCodeId)), (Convert.ToInt32(nonChargJobCodeId)),
                                localization);

                            // A non-empty order number is the only success signal from
                            // CreateServiceOrder.
                            if (!String.IsNullOrEmpty(serviceOrderDetails.ServiceOrderNumber))
                            {
                                trnFormsTrans.ModifiedBy = user.UserId.ToString();
                                trnFormsTrans.ModifiedOn = DateTime.UtcNow;
                                trnFormsTrans.ServiceOrderNo = serviceOrderDetails.ServiceOrderNumber;

                                // The transaction is saved with the new order number before the
                                // success history row is written.
                                _trnFormsTransaction.Update(trnFormsTrans, trnFormsTrans.eInspectionId, tenantCode);
                                localRepository.SaveServiceOrderHistory(trnFormsTrans
                                    , userAction, serviceOrderDetails.ServiceOrderNumber, "", true, tenantCode);
                            }
                            else
                            {
                                // The ERP's failure message is stored in history with the success
                                // flag false.
                                localRepository.SaveServiceOrderHistory(trnFormsTrans
                                    , userAction, "", serviceOrderDetails.ServiceOrderMessage
                                    , false, tenantCode);

                                // Looks up the function name of the "enabledwoa" feature for this
                                // activity to include in the notification. SingleOrDefault throws
                                // if several match. The name is null when none match, and it stays
                                // "" when the list is empty.
                                var listFunction = localRepository.getFunctionsByActivity(
                                    trnFormsTrans.ActivityNo, tenantCode);
                                var workOrderCode = "";
                                if (listFunction.Count > 0)
                                {
                                    workOrderCode = listFunction.SingleOrDefault(x =>
                                    x.FeatureKey.Trim().ToLower() == "enabledwoa")?.FunctionName;
                                }


                                NotificationManager notificationManager
                                    = new NotificationManager(_trnFormsTransaction, _mstUser);

                                // The transaction ID string must convert to an integer; the error
                                // goes to the user's email using their culture and time zone.
                                notificationManager.SendErrorNotification(userName,
                                    Convert.ToInt32(trnFormsTrans.eFormsTransactionId),
                                    trnFormsTrans.UnitNo, trnFormsTrans.Company,
                                    trnFormsTrans.ServiceCenter, serviceOrderDetails.ServiceOrderMessage,
                                    user.Culture, workOrderCode, trnFormsTrans.ActivityNo,
                                    tenantCode, user.Email, user.TimeZone);
                            }
                        }
                        else
                        {
                            // With settings missing, only a localized message is returned: no
                            // history row and no notification. The "<%Activity%>" placeholder in
                            // the "SOCJCEmpty" text is replaced with the description of the
                            // functional point whose number equals the activity number.
                            List<MstNotifFunctionalPoint> functionalPoints = localRepository
                                .GetActions(Convert.ToInt16(AppEnums.Module.Equipment));
                            var strCJCEmpty = localization.Where(x => x.ResourceKey.Trim() ==
                             "SOCJCEmpty").Select(s => s.ResourceValue).FirstOrDefault();
                            serviceOrderDetails.ServiceOrderMessage = strCJCEmpty.Replace("<%Activity%>",
                                functionalPoints.Where(x => x.FunctionalPointNo ==
                                 trnFormsTrans.ActivityNo).Select(s => s.FunctionalPointDescription).FirstOrDefault());
                        }

                    }
                }
                return serviceOrderDetails;
            }
            catch (Exception)
            {
                // Rethrowing with a bare throw keeps the original stack trace for callers.
                throw;
            }
        }

        /// <summary>
        /// Reports whether a prior transaction for this company, unit and activity holds a service
        /// order whose ERP status is open, released or completed. It also returns localized texts
        /// for the caller's confirmation prompt.
        /// </summary>
        public FunctionList CheckIfServiceOrderExists(string transactionId, string unitNo
            , string company, string culture, string activityNo, string tenantCode)
        {
            try
            {
                tenantHelper = new TenantHelper();
                // The status check runs as a stored procedure against the tenant's master
                // database, separate from the local repository.
                var dbManager = new DBHelper(tenantHelper.GetTenantData(tenantCode)
                    , DBHelper.DatabaseType.eInsPlusMaster);
                FunctionList functionList = new FunctionList();
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                // activityNo arrives as text and is parsed here; non-numeric input throws
                // FormatException.
                TrnFormsTransaction trnFormsTrans = localRepository
                    .GetServiceOrder(company, unitNo, Convert.ToInt32(activityNo));

                TrnFormsTransaction currFormsTrans = localRepository
                    .GetFormsTransaction(transactionId);

                LocalizationManager localizationMgr = new LocalizationManager();

                // ConfirmMessage is filled on every path, whether or not an order exists.
                functionList.ConfirmMessage = localizationMgr.GetLocalizationForKey("NewWorkOrderMsg"
                    , culture, tenantCode);

                if (trnFormsTrans != null && !String.IsNullOrEmpty(trnFormsTrans.ServiceOrderNo))
                {
                    List<System.Data.Common.DbParameter> paramCollection
                        = new List<System.Data.Common.DbParameter>
                        {
                        dbManager.GetParameter(DBParameter.SONumber , trnFormsTrans.ServiceOrderNo),
                        dbManager.GetParameter(DBParameter.Company, company)
                        };
                    // Takes the first row of the first result table; an empty result makes Rows[0]
                    // throw.
                    var woStatus = dbManager.GetDataSet(DBProperty.GetServiceOrderDetails
                       , paramCollection, CommandType.StoredProcedure).Tables[0].Rows[0]["ServiceOrderStatus"].ToString();

                    // Only these three statuses, compared in lowercase, count as existing; any
                    // other status reports IsExist false.
                    if (woStatus.ToLower() == "open" || woStatus.ToLower() == "released" || woStatus.ToLower() == "completed")
                    {

                        MstApplicationConfiguration mstAppConfig = localRepository
                            .GetAppConfigDetails("WONotify", tenantCode, string.Empty);
                        // The "WONotify" setting only controls whether IsNotify and ExistMessage
                        // are filled; IsExist below does not depend on it.
                        if (mstAppConfig != null && Convert.ToBoolean(mstAppConfig.Value))
                        {

                            functionList.IsNotify = true;
                            string workOrderExistsMsg = localizationMgr
                            .GetLocalizationForKey("WorkOrderConfirm", culture, tenantCode);
                            if (!String.IsNullOrEmpty(workOrderExistsMsg))
                            {
                                List<MstNotifFunctionalPoint> functionalPoints = localRepository
                                   .GetActions(Convert.ToInt16(AppEnums.Module.Equipment));

                                // PreviousActivityName comes from the found transaction's
                                // activity, and ActivityName from the current transaction's
                                // activity. CompletedDateTime uses CreatedOn's default ToString,
                                // so its format follows the server culture.
                                functionList.ExistMessage = workOrderExistsMsg
                                    .Replace("<%WorkOrderNumber%>", trnFormsTrans.ServiceOrderNo)
                                    .Replace("<%PreviousActivityName%>", functionalPoints
                                    .Where(x => x.FunctionalPointNo == trnFormsTrans.ActivityNo)
                                    .Select(s => s.FunctionalPointDescription).FirstOrDefault())
                                    .Replace("<%TransactionId%>", trnFormsTrans.eFormsTransactionId)
                                    .Replace("<%CompletedDateTime%>", trnFormsTrans.CreatedOn.ToString())
                                    .Replace("<%ActivityName%>", functionalPoints
                                    .Where(x => x.FunctionalPointNo == currFormsTrans.ActivityNo)
                                    .Select(s => s.FunctionalPointDescription).FirstOrDefault());

                            }


                        }
                        // The existing order's inspection, activity and number are returned so the
                        // caller can refer to it.
                        functionList.IsExist = true;
                        functionList.InspectionId = trnFormsTrans.eInspectionId;
                        functionList.ActivityId = trnFormsTrans.ActivityNo;
                        functionList.WorkOrder = trnFormsTrans.ServiceOrderNo;
                    }
                    else
                    {
                        functionList.IsExist = false;
                    }


                }
                else
                {
                    functionList.IsExist = false;
                }
                return functionList;
            }
            catch (Exception)
            {
                throw;
            }


        }

        /// <summary>
        /// Thin wrapper over the repository history lookup; note the repository takes company
        /// before unitNo, and activityNo is parsed to an integer, throwing FormatException if it is
        /// not numeric.
        /// </summary>
        public TrnServiceOrderHistory CheckServiceOrderHistory(string transactionId, string unitNo
            , string company, string activityNo, string tenantCode)
        {
            try
            {

                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                return localRepository
                    .CheckServiceOrderHistory(transactionId, company, unitNo
                    , Convert.ToInt32(activityNo));
            }
            catch (Exception)
            {
                throw;
            }


        }
    }
}
