/*
 * Records inspection transactions in a tenant's local store and submits finished inspections to
 * the ERP. SetFormsTransaction inserts or updates a forms-transaction row keyed by the caller's
 * transaction id. It then returns the saved inspection id, its activity number and the functions
 * set up for that activity. SubmitInspection reads the tenant's app configuration and the
 * eInspection functional points to work out the ERP activity id and the rent-ready enable and
 * disable ids. It then queries the ERP state through a stored procedure, posts a CreateInspDetail
 * request when the ERP lacks the transaction, and on success runs an update procedure. Every
 * method builds its own LocalRepository and DBHelper from the tenant code, so the only shared
 * state is the two fields set in the constructor.
 */
using eInspectionPlus.Master;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Application;
using System;
using System.Data.Common;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using eInspectionPlus.Common;

namespace eInspectionPlus.Transaction
{
    /// <summary>
    /// Each public method builds its repository from cs and the tenantCode argument. Apart from the
    /// connection setting and the injected forms-transaction repository, no per-request data is
    /// kept between calls.
    /// </summary>
    public class TransactionManager
    {
        /// <summary>
        /// Created in the constructor. Every method uses it to get the tenant-specific context
        /// through SetContext(tenantCode).
        /// </summary>
        ConnectionSetting cs;
        /// <summary>
        /// Used only for inserting and updating forms transactions. Reads go through a
        /// LocalRepository built inside each call instead.
        /// </summary>
        private GenericRepository<TrnFormsTransaction> _repoFormsTrans;
        /// <summary>
        /// Stores the injected repository and creates the ConnectionSetting. The catch only
        /// rethrows, so any exception from ConnectionSetting reaches the caller unchanged with its
        /// stack trace.
        /// </summary>
        public TransactionManager(GenericRepository<TrnFormsTransaction> repoFormsTrans)
        {
            try
            {
                _repoFormsTrans = repoFormsTrans;
                cs = new ConnectionSetting();

            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// This method is used to set the forms transaction details
        /// </summary>
        public FunctionList SetFormsTransaction(string transactionId, string company, string serviceCenter, int activityTypeId, int activityNo, string customerId, string unitNo,
            string serialNo, string serviceOrderNo, string rentalContractNo, string rentalPositionNo, string oldUnitNo, string createdBy, string tenantCode, string purpose)
        {
            try
            {
                // The context is resolved per call from tenantCode, so every lookup in this method
                // runs against that tenant's store.
                LocalRepository _repo = new LocalRepository(cs.SetContext(tenantCode));

                // The lookup is by the caller-supplied transaction id. A null result selects the
                // insert branch; otherwise the loaded row is changed and updated.
                TrnFormsTransaction existingTrans = _repo.GetFormsTransaction(transactionId);
                TrnFormsTransaction frmTrans;
                if (existingTrans != null)
                {
                    frmTrans = new TrnFormsTransaction();
                    // The loaded entity itself is modified. Fields not assigned below, such as
                    // eInspectionId, CreatedOn, CreatedBy and IsDelete, keep their stored values.
                    frmTrans = existingTrans;
                    frmTrans.Company = company;
                    frmTrans.ServiceCenter = serviceCenter;
                    // Saving details again resets both status flags. An existing transaction is
                    // therefore treated as not yet submitted and without uploaded documents until
                    // later steps set them.
                    frmTrans.IsSubmited = false;
                    frmTrans.IsDocumentUploaded = false;
                    frmTrans.UnitNo = unitNo;
                    frmTrans.SerialNo = serialNo;
                    frmTrans.ActivityTypeId = activityTypeId;
                    frmTrans.ActivityNo = activityNo;
                    frmTrans.CustomerId = customerId;
                    frmTrans.ServiceOrderNo = serviceOrderNo;
                    frmTrans.RentalContractNo = rentalContractNo;
                    frmTrans.RentalPositionNo = rentalPositionNo;
                    frmTrans.OldUnitNo = oldUnitNo;
                    // On update, createdBy is recorded as the modifier with the current UTC time;
                    // the original creator fields are left as loaded.
                    frmTrans.ModifiedBy = createdBy;
                    frmTrans.ModifiedOn = DateTime.UtcNow;
                    frmTrans.Purpose = purpose;
                    // The update is keyed by the stored eInspectionId. Its return value replaces
                    // frmTrans, so the ids read further down come from what the repository hands
                    // back.
                    frmTrans = _repoFormsTrans.Update(frmTrans, existingTrans.eInspectionId,tenantCode);
                }
                else
                {
                    // A new row starts with both status flags false, IsDelete false, and the same
                    // user and UTC time in the created and modified fields. eInspectionId is not
                    // set here.
                    frmTrans = new TrnFormsTransaction()
                    {
                        eFormsTransactionId = transactionId,
                        Company = company,
                        ServiceCenter = serviceCenter,
                        ActivityTypeId = activityTypeId,
                        ActivityNo = activityNo,
                        CustomerId = customerId,
                        IsSubmited = false,
                        IsDocumentUploaded = false,
                        UnitNo = unitNo,
                        SerialNo = serialNo,
                        ServiceOrderNo = serviceOrderNo,
                        RentalContractNo = rentalContractNo,
                        RentalPositionNo = rentalPositionNo,
                        OldUnitNo = oldUnitNo
                            ,
                        CreatedOn = DateTime.UtcNow,
                        CreatedBy = createdBy,
                        ModifiedBy = createdBy,
                        ModifiedOn = DateTime.UtcNow,
                        IsDelete = false,
                        Purpose = purpose
                    };
                    // The entity returned by Insert is kept because eInspectionId is read from it
                    // below.
                    frmTrans = _repoFormsTrans.Insert(frmTrans, tenantCode);
                }

                // The response combines the saved inspection id with the activity number. It also
                // carries the functions configured for that activity, looked up with the tenant
                // code.
                FunctionList functionList = new FunctionList();
                functionList.InspectionId = frmTrans.eInspectionId;
                functionList.ActivityId = frmTrans.ActivityNo;
                // ActivityId comes from the saved entity, which was given the activityNo argument
                // in both branches.
                functionList.Functions = _repo.getFunctionsByActivity(functionList.ActivityId, tenantCode);

                return functionList;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Resolves the same activity and rent-ready settings as SubmitInspection but sends them
        /// directly to SubmitActivityInERP. It returns true only when the reader reports more than
        /// zero records affected.
        /// </summary>
        public bool SubmitInspection_old(string empNo,string unitNo,string company, string activityType, string transactionID,string tenantCode, string appCurrentOffice,string rentalContractNo,string rentalPosNo,string meterReading="", string meterSequence="",string serialNo="")
        {
            try
            {
                bool res = false;
                LocalRepository _repo = new LocalRepository(cs.SetContext(tenantCode));

                // Config entries are matched by their trimmed key. A missing key yields null
                // through FirstOrDefault, and that null is passed on as the parameter value.
                List<MstApplicationConfiguration> appConfigDetails = _repo.GetAllAppConfigDetails(tenantCode,empNo);
                List<MstNotifFunctionalPoint> functionalActions = _repo.GetActions(Convert.ToInt16(AppEnums.Module.eInspection));

                string IsInsertInERP = appConfigDetails.Where(x => x.Key.Trim() == "IsInsertActivity").Select(x => x.Value).FirstOrDefault();
                string EnableActivity= appConfigDetails.Where(x => x.Key.Trim() == "RentReadyUpdateActivity").Select(x => x.Value).FirstOrDefault();
                // Only the exact value CurrentInspectionActivity selects the inspectioninbound
                // functional point. Any other value, including null when the key is absent, falls
                // back to checkin. The code found keeps its stored casing and is compared
                // case-insensitively below.
                if (EnableActivity == "CurrentInspectionActivity")
                {
                    EnableActivity = functionalActions.Where(m => m.FunctionalPointCode.ToLower() == "inspectioninbound").Select(a => a.FunctionalPointCode).FirstOrDefault();
                }
                else
                {
                    EnableActivity = functionalActions.Where(m => m.FunctionalPointCode.ToLower() == "checkin").Select(a => a.FunctionalPointCode).FirstOrDefault();
                }
                string DisableActivity = appConfigDetails.Where(x => x.Key.Trim() == "DisableRentReadyOnActivity").Select(x => x.Value).FirstOrDefault();

                // activityType is converted for each functional point checked, so non-numeric text
                // throws once the list is non-empty. When no point matches, FirstOrDefault gives
                // an ErpActivityId of 0.
                int activityId = functionalActions.Where(m => m.FunctionalPointNo == Convert.ToInt32(activityType)).Select(a => a.ErpActivityId).FirstOrDefault();
                // When the resolved code is null, the ?. comparison is against null and a non-null
                // FunctionalPointCode never matches it, so the id stays 0.
                int EnableRentReadyOnActivity = functionalActions.Where(m => m.FunctionalPointCode.ToLower() == EnableActivity?.ToLower()).Select(a => a.ErpActivityId).FirstOrDefault();
                int DisableRentReadyOnActivity = functionalActions.Where(m => m.FunctionalPointCode.ToLower() == DisableActivity?.ToLower()).Select(a => a.ErpActivityId).FirstOrDefault();
                // The helper is built from the tenant's data, so the stored procedure runs against
                // that tenant's database.
                DBHelper dbHelper = new DBHelper(new TenantHelper().GetTenantData(tenantCode));
                // Origin is "3" when a rental contract number is present and is not "0", otherwise
                // "6". For example, contract "R100" gives "3", while "0", "" or null gives "6".
                List<DbParameter> dbParams = new List<DbParameter>
                {
                    dbHelper.GetParameter(DBParameter.UnitNo, unitNo),
                    dbHelper.GetParameter(DBParameter.CompanyName, company),
                    dbHelper.GetParameter(DBParameter.ActivityType, activityId),
                    dbHelper.GetParameter(DBParameter.EmpCode, empNo),
                    dbHelper.GetParameter(DBParameter.IsInsertActivityInERP, IsInsertInERP),
                    dbHelper.GetParameter(DBParameter.EnableRentReadyOnActivity, EnableRentReadyOnActivity),
                    dbHelper.GetParameter(DBParameter.DisableRentReadyOnActivity, DisableRentReadyOnActivity),
                    dbHelper.GetParameter(DBParameter.TransactionID, transactionID),
                    dbHelper.GetParameter(DBParameter.MeterReading, meterReading),
                    dbHelper.GetParameter(DBParameter.MeterSequence, meterSequence),
                    dbHelper.GetParameter(DBParameter.AppCurrentOffice, appCurrentOffice),
                    dbHelper.GetParameter(DBParameter.RentalContractNo,rentalContractNo),
                    dbHelper.GetParameter(DBParameter.RentalPositionNo,rentalPosNo),
                    dbHelper.GetParameter(DBParameter.Origin,(rentalContractNo!=null && rentalContractNo!="" && rentalContractNo!="0")? "3" : "6"),
                    dbHelper.GetParameter(DBParameter.SerialNo,serialNo)
                };

                // RecordsAffected is read while the reader is open. A null reader or a count of 0
                // or less leaves res false.
                using (DbDataReader dr = dbHelper.GetDataReader(DBProperty.SubmitActivityInERP, dbParams, CommandType.StoredProcedure))
                {
                    if (dr is not null && dr.RecordsAffected > 0)
                    {
                        res = true;
                    }
                }
                return res;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns a response whose Result is true when the ERP already has the transaction or when
        /// CreateInspDetail reports a nonzero processResult. Only then does UpdateActivityInERP
        /// run. Failure messages are localized in the user's culture.
        /// </summary>
        public InspDetailResponse SubmitInspection(string empNo, string unitNo, string company, string activityType, string transactionID, string tenantCode, string appCurrentOffice, string rentalContractNo, string rentalPosNo, string meterReading = "", string meterSequence = "", string serialNo = "")
        {
            try
            {
                // These take their values from the rows of GetActivityFromERP and feed the update
                // procedure. They stay empty when no row is returned.
                string IsTradeInUnit = string.Empty;
                string oldUnit = string.Empty;
                string DisableActivitySequence=string.Empty;
                string EnableActivitySequence=string.Empty;
                string RentReady = string.Empty;
                string Culture = string.Empty;
                // If GetActivityFromERP returns no rows, nothing in this method sets Result or
                // Message, and the update step depends on the value the response starts with.
                InspDetailResponse res = new InspDetailResponse();
                LocalRepository _repo = new LocalRepository(cs.SetContext(tenantCode));
                var loc = new LocalizationManager();

                List<MstApplicationConfiguration> appConfigDetails = _repo.GetAllAppConfigDetails(tenantCode, empNo);
                List<MstNotifFunctionalPoint> functionalActions = _repo.GetActions(Convert.ToInt16(AppEnums.Module.eInspection));
                MstUser objUser = new MstUser();
                // An unknown employee leaves Culture empty, and that empty culture is passed to
                // every localization lookup below.
                objUser = _repo.GetUserByEmployeeCode(empNo, tenantCode);
                if (objUser != null)
                {
                    Culture = objUser.Culture;
                }
                // Resolved the same way as in SubmitInspection_old. A missing IsInsertActivity key
                // passes null to the procedure.
                string IsInsertInERP = appConfigDetails.Where(x => x.Key.Trim() == "IsInsertActivity").Select(x => x.Value).FirstOrDefault();
                string EnableActivity = appConfigDetails.Where(x => x.Key.Trim() == "RentReadyUpdateActivity").Select(x => x.Value).FirstOrDefault();
                // Only the exact value CurrentInspectionActivity picks inspectioninbound; anything
                // else, including null, picks checkin.
                if (EnableActivity == "CurrentInspectionActivity")
                {
                    EnableActivity = functionalActions.Where(m => m.FunctionalPointCode.ToLower() == "inspectioninbound").Select(a => a.FunctionalPointCode).FirstOrDefault();
                }
                else
                {
                    EnableActivity = functionalActions.Where(m => m.FunctionalPointCode.ToLower() == "checkin").Select(a => a.FunctionalPointCode).FirstOrDefault();
                }
                string DisableActivity = appConfigDetails.Where(x => x.Key.Trim() == "DisableRentReadyOnActivity").Select(x => x.Value).FirstOrDefault();

                // A non-numeric activityType throws while matching. When no functional point
                // matches, the ERP activity id is 0 and is sent as such.
                int activityId = functionalActions.Where(m => m.FunctionalPointNo == Convert.ToInt32(activityType)).Select(a => a.ErpActivityId).FirstOrDefault();
                int EnableRentReadyOnActivity = functionalActions.Where(m => m.FunctionalPointCode.ToLower() == EnableActivity?.ToLower()).Select(a => a.ErpActivityId).FirstOrDefault();
                int DisableRentReadyOnActivity = functionalActions.Where(m => m.FunctionalPointCode.ToLower() == DisableActivity?.ToLower()).Select(a => a.ErpActivityId).FirstOrDefault();
                DBHelper dbHelper = new DBHelper(new TenantHelper().GetTenantData(tenantCode));

                // Same parameter set as SubmitInspection_old, sent to GetActivityFromERP. The rows
                // it returns describe the unit's ERP state and whether the transaction already
                // exists.
                List<DbParameter> getActivityDBParams = new List<DbParameter>
                {
                dbHelper.GetParameter(DBParameter.UnitNo, unitNo),
                dbHelper.GetParameter(DBParameter.CompanyName, company),
                dbHelper.GetParameter(DBParameter.ActivityType, activityId),
                dbHelper.GetParameter(DBParameter.EmpCode, empNo),
                dbHelper.GetParameter(DBParameter.IsInsertActivityInERP, IsInsertInERP),
                dbHelper.GetParameter(DBParameter.EnableRentReadyOnActivity, EnableRentReadyOnActivity),
                dbHelper.GetParameter(DBParameter.DisableRentReadyOnActivity, DisableRentReadyOnActivity),
                dbHelper.GetParameter(DBParameter.TransactionID, transactionID),
                dbHelper.GetParameter(DBParameter.MeterReading, meterReading),
                dbHelper.GetParameter(DBParameter.MeterSequence, meterSequence),
                dbHelper.GetParameter(DBParameter.AppCurrentOffice, appCurrentOffice),
                dbHelper.GetParameter(DBParameter.RentalContractNo,rentalContractNo),
                dbHelper.GetParameter(DBParameter.RentalPositionNo,rentalPosNo),
                dbHelper.GetParameter(DBParameter.Origin,(rentalContractNo!=null && rentalContractNo!="" && rentalContractNo!="0")? "3" : "6"),
                dbHelper.GetParameter(DBParameter.SerialNo,serialNo)
                };

                using (DbDataReader dr = dbHelper.GetDataReader(DBProperty.GetActivityFromERP, getActivityDBParams, CommandType.StoredProcedure))
                {
                    if (dr is not null && dr.HasRows)
                    {
                        // Every row is processed. Later rows overwrite the captured strings and
                        // any outcome set by earlier rows, so with several rows the last one that
                        // sets a value decides it.
                        while (dr.Read())
                        {
                            oldUnit = Convert.ToString(dr["OldUnit"]);
                            IsTradeInUnit = Convert.ToString(dr["IsTradeInUnit"]);

                            DisableActivitySequence = Convert.ToString(dr["DisableActivitySequence"]);
                            EnableActivitySequence = Convert.ToString(dr["EnableActivitySequence"]);
                            RentReady = Convert.ToString(dr["RentReady"]);

                            //If transaction doesn't exist call ws
                            if (!Convert.ToBoolean(dr["TransactionExist"]))
                            {
                                inspectionQueue inspRequestData = new inspectionQueue();
                                // The payload nests as
                                // EnspectionDetailsRequest.createInspDetailRequest.inspectionQueue.
                                // It is filled through the inspRequestData reference before
                                // serialization.
                                CreateInspDetailRequest createRequest = new CreateInspDetailRequest
                                {
                                    inspectionQueue = inspRequestData
                                };
                                EnspectionDetailsRequest objEQueue = new EnspectionDetailsRequest();
                                // A null or empty unit number is sent as NON-STOCK.
                                inspRequestData.unitNumber = (unitNo != null && unitNo != "")  ? unitNo : "NON-STOCK";
                                // Sequence, the offices and RentReady come from the current row; a
                                // DBNull in Sequence or RentReady makes Convert.ToInt32 throw.
                                inspRequestData.sequence = Convert.ToInt32(dr["Sequence"]);
                                inspRequestData.dateTime = DateTime.UtcNow;
                                inspRequestData.type = activityId;
                                inspRequestData.employee = empNo;
                                inspRequestData.transactionNumber = transactionID;
                                inspRequestData.currentOffice = Convert.ToString(dr["ErpCurrentOffice"]);
                                // Empty or null meter inputs become 0, and non-numeric text makes
                                // Convert throw. For example, meterReading "1250.5" gives 1250.5,
                                // and "" gives 0.
                                inspRequestData.currentMeter =Convert.ToDouble((meterReading == null || meterReading == "") ? 0: meterReading);
                                inspRequestData.meterSequence = Convert.ToInt32((meterSequence == null || meterSequence == "") ? 0: meterSequence);
                                inspRequestData.rentReady = Convert.ToInt32(dr["RentReady"]);
                                inspRequestData.ownerOffice = Convert.ToString(dr["ErpOwnerOffice"]);
                                // cycleCountOffice comes from the row's AppCurrentOffice column,
                                // not straight from the appCurrentOffice argument.
                                inspRequestData.cycleCountOffice = Convert.ToString(dr["AppCurrentOffice"]);
                                inspRequestData.countNumber = 0;
                                inspRequestData.cycleOrderProcessed = 2;
                                inspRequestData.message = "";
                                inspRequestData.serialNumber = serialNo;
                                // Uses the same test as the Origin procedure parameter. A contract
                                // number other than null, empty or "0" marks a rental; anything
                                // else marks service.
                                inspRequestData.origin = (rentalContractNo!=null && rentalContractNo!="" && rentalContractNo!="0")? (int)AppEnums.Inspection_Origin.RENTAL : (int)AppEnums.Inspection_Origin.SERVICE;
                                inspRequestData.orderNumber =rentalContractNo;
                                // An empty or null rental position is sent as 0, and non-numeric
                                // text throws.
                                inspRequestData.orderPosition = Convert.ToInt32((rentalPosNo == null || rentalPosNo == "") ? 0: rentalPosNo);
                                inspRequestData.orderSequence = 0;
                                inspRequestData.transferOrder = "";
                                inspRequestData.transferOrderSet = 0;
                                inspRequestData.transferOrderProcessed = 2;
                                objEQueue.createInspDetailRequest = createRequest;
                                string apiRequest = JsonConvert.SerializeObject(objEQueue);
                                // The endpoint is looked up by company and tenant under the name
                                // CreateInspDetail.
                                string url = _repo.getBDEUrl(company, "CreateInspDetail", tenantCode).URL;
                                // The company is appended unless the lowercased URL already
                                // contains "&company=" followed by the company as given. For
                                // example, "…?a=1" with company "ab" becomes "…?a=1&Company=ab".
                                if (!string.IsNullOrEmpty(url) && !url.ToLower().Contains("&company=" + company))
                                {
                                    url = url + "&Company=" + company;
                                }
                                // The reply is classified as text, in this order: null or empty, a
                                // pair of exception tags, a pair of error tags, and otherwise
                                // JSON.
                                var submitResponse = RestClientAPI.MakeRequest(apiRequest, url, "", true);
                                if (string.IsNullOrEmpty(submitResponse))
                                {
                                    res.Result = false;
                                    // An empty reply fails with the localized eInspectionDetails
                                    // label followed by the localized null-response text.
                                    res.Message = loc.GetLocalizationForKey("eInspectionDetails", Culture, tenantCode) + ": " + loc.GetLocalizationForKey("lbl_BDE_response_is_null", Culture, tenantCode);
                                }
                                else if (submitResponse.ToLower().Contains("<exception>") && submitResponse.ToLower().Contains("</exception>"))
                                {
                                    res.Result = false;
                                    // Only the all-lowercase and capitalized tag spellings are
                                    // stripped. The remaining text is prefixed with the localized
                                    // eInspectionDetails label.
                                    var bdeMessage = loc.GetLocalizationForKey("eInspectionDetails", Culture, tenantCode) + ": " + submitResponse.Replace("<exception>", "").Replace("</exception>", "").Replace("<Exception>", "").Replace("</Exception>", "");
                                    // A message that mentions internal server error in any casing
                                    // is replaced by the key GenericBDEerror instead of localized
                                    // text.
                                    bdeMessage = bdeMessage.Trim().ToLower().Contains("internal server error") ? "GenericBDEerror" : bdeMessage;
                                    res.Message = bdeMessage;
                                }
                                else if (submitResponse.ToLower().Contains("<error>") && submitResponse.ToLower().Contains("</error>"))
                                {
                                    res.Result = false;
                                    // Handled the same way as the exception reply: strip the tags,
                                    // add the label, and map internal server errors to
                                    // GenericBDEerror.
                                    var bdeMessage = loc.GetLocalizationForKey("eInspectionDetails", Culture, tenantCode) + ": " + submitResponse.Replace("<error>", "").Replace("</error>", "").Replace("<Error>", "").Replace("</Error>", "");
                                    bdeMessage = bdeMessage.Trim().ToLower().Contains("internal server error") ? "GenericBDEerror" : bdeMessage;
                                    res.Message = bdeMessage;

                                }

                                else
                                {
                                    // If the JSON lacks the nested inspectionQueue, no branch
                                    // below sets Result or Message for this row.
                                    EnspectionDetailsResponse objResponse = JsonConvert.DeserializeObject<EnspectionDetailsResponse>(submitResponse);
                                    if (objResponse != null && objResponse.createInspDetailResponse != null && objResponse.createInspDetailResponse.inspectionQueue != null)
                                    {
                                        // A processResult of 0 counts as failure, and any other
                                        // value counts as success.
                                        if (objResponse.createInspDetailResponse.inspectionQueue.processResult == 0)
                                        {
                                            res.Result = false;
                                            var error = objResponse.createInspDetailResponse.inspectionQueue.error;
                                            var bdeMessage = "";
                                            // With no error text from the ERP, the localized
                                            // SomethingWentWrong message is used instead.
                                            if (string.IsNullOrEmpty(error))
                                            {
                                                bdeMessage = loc.GetLocalizationForKey("SomethingWentWrong", Culture, tenantCode);
                                            }
                                            else
                                            {
                                                bdeMessage = loc.GetLocalizationForKey("eInspectionDetails", Culture, tenantCode) + ": " + error;
                                                res.Result = false;
                                            }
                                            res.Message = bdeMessage;
                                        }


                                        else
                                        {
                                            res.Result = true;
                                        }
                                    }
                                }

                            }
                            // Transaction exists already
                            else
                            {
                                // An existing transaction counts as success, so the update
                                // procedure still runs. The message reports that the record
                                // already exists.
                                res.Result = true;

                                res.Message = loc.GetLocalizationForKey("RecordAlreadyExist", Culture, tenantCode);

                            }

                        }
                    }
                }


                //calling the stored procedure
                if (res.Result)
                {
                    // Runs after a successful or already-existing submission. It passes the values
                    // captured from the GetActivityFromERP rows together with the resolved
                    // activity ids.
                    List<DbParameter> UpdateListParameters = new List<DbParameter>
                    {
                        dbHelper.GetParameter(DBParameter.UnitNo, unitNo),
                        dbHelper.GetParameter(DBParameter.OldUnitNo, oldUnit),
                        dbHelper.GetParameter(DBParameter.CompanyName, company),
                        dbHelper.GetParameter(DBParameter.ActivityType, activityId),
                        dbHelper.GetParameter(DBParameter.EnableRentReadyOnActivity, EnableRentReadyOnActivity),
                        dbHelper.GetParameter(DBParameter.DisableRentReadyOnActivity, DisableRentReadyOnActivity),
                        dbHelper.GetParameter(DBParameter.EnableActivitySequence, EnableActivitySequence),
                        dbHelper.GetParameter(DBParameter.DisableActivitySequence, DisableActivitySequence),
                        dbHelper.GetParameter(DBParameter.IsTradeInOn, IsTradeInUnit),
                        dbHelper.GetParameter(DBParameter.RentReady, RentReady)

                    };

                    // The update's records-affected count is read and discarded, so res reports
                    // only the outcome of the ERP submission step.
                    using (DbDataReader updateReader = dbHelper.GetDataReader(DBProperty.UpdateActivityInERP, UpdateListParameters, CommandType.StoredProcedure))
                    {
                        if (updateReader is not null)
                        {
                            _ = updateReader.RecordsAffected;
                        }
                    }

                }

              
                
                // Any exception from the lookups, conversions, HTTP call or procedures reaches the
                // caller through the rethrowing catch, and no partial response is returned.
                return res;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
