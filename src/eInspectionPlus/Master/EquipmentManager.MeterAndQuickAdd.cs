/*
 * Sends meter readings and quick-add equipment records to an external BDE service over REST, and
 * turns its replies into the app's response objects. UpdateMeter can first look up rental set and
 * sequence numbers through a stored procedure. It then builds one JSON request for each meter that
 * qualifies, posts it to the tenant's "MeterUpdation" URL, and sorts the reply into empty,
 * exception, error or a deserialized queue result. QuickAddEquipment builds its request as XML
 * with ToXML, posts it to the "QuickAddEquipment" URL, and parses a successful reply back with
 * XMLToObject. Both methods build their user-facing messages from localized strings for the
 * request's culture and tenant.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Model.Application;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace eInspectionPlus.Master
{
    public partial class EquipmentManager
    {

        /// <summary>
        /// Messages build up across all meters, and one failure does not stop later meters from
        /// being sent. A reply that deserializes without an inspection queue leaves IsUpdated,
        /// IsRestricted and Message unchanged for that meter.
        /// </summary>
        public UpdateMeterResponse UpdateMeter(UpdateMeterRequest updateRequest)
        {
            try
            {
                UpdateMeterResponse meterResponse = new UpdateMeterResponse();
                // IsRestricted starts true. Only a BDE range error on some meter clears it, and
                // then it is cleared for the whole response.
                meterResponse.IsRestricted = true;
                meterResponse.Message = new List<string>();
                // These defaults stay in effect when no contract number is given or the rental
                // lookup returns no row, so every rental field below is then sent as empty or 0.
                bool RentalContractType = false;
                int Set = 0;
                int Sequence = 0;
                var repository = new LocalRepository(cs.SetContext(updateRequest.TenantCode));
                // Its Value is compared case-insensitively with "true" further down to set the
                // rentalUpdate flag on every queued meter.
                var IsRentalContractUpdate = repository.GetAppConfigDetails("RentalContractUpdate", updateRequest.TenantCode, updateRequest.EmployeeCode);

                LocalizationManager localizationMgr = new LocalizationManager();
                string meterKey = localizationMgr.GetLocalizationForKey("Meter", updateRequest.Culture, updateRequest.TenantCode);
                // RentalContractType becomes true only when the stored procedure actually returns
                // a row, not merely when a contract number is supplied.
                if (!string.IsNullOrEmpty(updateRequest.RentalContractNo))
                {
                    tenantHelper = new TenantHelper();
                    DBHelper helper;
                    helper = new DBHelper(tenantHelper.GetTenantData(updateRequest.TenantCode));
                    List<DbParameter> parameters = new List<DbParameter>
                    {
                        helper.GetParameter(DBParameter.UnitNo, updateRequest.UnitNo),
                        helper.GetParameter(DBParameter.RentalContractNo,updateRequest.RentalContractNo),
                        helper.GetParameter(DBParameter.RentalPositionNo,updateRequest.RentalPositionNo),
                        helper.GetParameter(DBParameter.ActivityMasterID,updateRequest.ActivityNo),
                        helper.GetParameter(DBParameter.CompanyName,updateRequest.Company)
                    };
                    using (var reader = helper.GetDataReader(DBProperty.GetRentalLineInfo, parameters, CommandType.StoredProcedure))
                    {
                        if (reader != null && reader.HasRows)
                        {
                            // Only the first row is read. A DBNull SeqNo or SetNo becomes 0
                            // through the "0" fallback string.
                            reader.Read();
                            Sequence = Convert.ToInt32(reader["SeqNo"] != DBNull.Value ? reader["SeqNo"].ToString() : "0");
                            Set = Convert.ToInt32(reader["SetNo"] != DBNull.Value ? reader["SetNo"].ToString() : "0");
                            RentalContractType = true;
                        }

                    }
                }
                foreach (Meter element in updateRequest.MeterList)
                {
                    #region Assign value
                    // A meter is sent if it was replaced, if a rental line was found, or if its
                    // reading went up. For example, previous 100 and current 100, not replaced and
                    // with no rental line, is skipped silently with no message added.
                    if ((!element.IsMeterReplaced && element.CurrentReading > element.PreviousReading)
                        || element.IsMeterReplaced || RentalContractType)
                    {
                        InspectionQueue inspectionQueue = new InspectionQueue();
                        SubmitInspRequest submitInspRequest = new SubmitInspRequest();
                        MeterUpdateRequest meterUpdateRequest = new MeterUpdateRequest();
                        inspectionQueue.movmentMemo = "";
                        inspectionQueue.unit = updateRequest.UnitNo;
                        inspectionQueue.inspectionActivity = updateRequest.ActivityNo == 3 ? 4 : updateRequest.ActivityNo; // Add Report - Make it as normal meter updation for 3 activity
                        inspectionQueue.meterNumber = element.MeterNo;
                        // A replaced meter always reports a reading of 0. The replaced flag uses 1
                        // for yes and 2 for no, the same 1/2 form used for rentalUpdate below.
                        inspectionQueue.meterReading = element.IsMeterReplaced ? 0 : element.CurrentReading;
                        inspectionQueue.lastReading = element.LastReading;
                        inspectionQueue.meterReplaced = element.IsMeterReplaced ? 1 : 2;
                        inspectionQueue.userId = updateRequest.UserName;
                        inspectionQueue.empCode = updateRequest.EmployeeCode;
                        inspectionQueue.updateMode = 1;

                        inspectionQueue.rentalContract = RentalContractType ? updateRequest.RentalContractNo : "";
                        inspectionQueue.rentalSet = RentalContractType ? Set : 0;
                        // RentalPositionNo is converted only when a rental line was found, so a
                        // non-numeric position matters only in that case, where Convert.ToInt32
                        // throws.
                        inspectionQueue.rentalPosition = RentalContractType ? Convert.ToInt32(updateRequest.RentalPositionNo):0;
                        inspectionQueue.rentalSequence = RentalContractType ? Sequence : 0;
                        inspectionQueue.damage = 2;
                        inspectionQueue.serviceOrder = updateRequest.ServiceOrderNo;
                        inspectionQueue.rentalUpdate = IsRentalContractUpdate.Value.ToLower() == "true"?1:2;
                        submitInspRequest.inspectionQueue = inspectionQueue;
                        meterUpdateRequest.submitInspRequest = submitInspRequest;
                        #endregion
                        string requestParam = Newtonsoft.Json.JsonConvert.SerializeObject(meterUpdateRequest);
                       
                        // The URL is looked up again for each meter. The company is appended as
                        // the first query parameter, with "?", when the lowercased URL does not
                        // already contain "?company=" followed by the company value.
                        string url = repository.getBDEUrl(updateRequest.Company, "MeterUpdation", updateRequest.TenantCode).URL;
                        if (!string.IsNullOrEmpty(url) && !url.ToLower().Contains("?company=" + updateRequest.Company))
                        {
                            url = url + "?Company=" + updateRequest.Company;
                        }
                        // UpdateMeter passes true as the last argument here, while
                        // QuickAddEquipment passes false for its XML request.
                        string meterUpdate = RestClientAPI.MakeRequest(requestParam, url, "", true);

                        // An empty reply yields a message such as "<meterKey>_M1: <localized
                        // null-response text>", where M1 stands for the meter number.
                        if (string.IsNullOrEmpty(meterUpdate))
                        {
                            meterResponse.IsUpdated = false;
                            string BDEError = meterKey + "_" + Convert.ToString(element.MeterNo) + ": " + localizationMgr.GetLocalizationForKey("lbl_BDE_response_is_null", updateRequest.Culture, updateRequest.TenantCode);
                            meterResponse.Message.Add(BDEError);
                        }
                        else if (meterUpdate.ToLower().Contains("<exception>") && meterUpdate.ToLower().Contains("</exception>"))
                        {
                            // Both casings of the exception tags are stripped. If the remaining
                            // text mentions "internal server error", the whole message, meter
                            // prefix included, is replaced by the key "GenericBDEerror".
                            meterResponse.IsUpdated = false;
                            string MeterUpdateError = meterKey + "_" + Convert.ToString(element.MeterNo) + ": " + meterUpdate.Replace("<exception>", "").Replace("</exception>", "").Replace("<Exception>", "").Replace("</Exception>", "");
                            MeterUpdateError = MeterUpdateError.Trim().ToLower().Contains("internal server error") ? "GenericBDEerror" : MeterUpdateError;
                            meterResponse.Message.Add(MeterUpdateError);
                        }
                        else if (meterUpdate.ToLower().Contains("<error>") && meterUpdate.ToLower().Contains("</error>"))
                        {
                            // This branch handles error tags the same way the exception branch
                            // handles exception tags.
                            meterResponse.IsUpdated = false;
                            string MeterUpdateError = meterKey + "_" + Convert.ToString(element.MeterNo) + ": " + meterUpdate.Replace("<error>", "").Replace("</error>", "").Replace("<Error>", "").Replace("</Error>", "");
                            MeterUpdateError = MeterUpdateError.Trim().ToLower().Contains("internal server error") ? "GenericBDEerror" : MeterUpdateError;
                            meterResponse.Message.Add(MeterUpdateError);
                        }
                        else
                        {
                            // Any reply without the exception or error markers is treated as JSON
                            // in the MeterUpdateResponse shape.
                            var response = Newtonsoft.Json.JsonConvert.DeserializeObject<MeterUpdateResponse>(meterUpdate);
                            if (response != null && response.submitInspResponse != null && response.submitInspResponse.inspectionQueue != null)
                            {
                                // A processResult of 0 is how the BDE rejects a reading. The
                                // reason is carried in the queue's error text.
                                if (response.submitInspResponse.inspectionQueue.processResult == 0)
                                {
                                    // Should get an error message
                                    meterResponse.IsUpdated = false;
                                    string QueueError = response.submitInspResponse.inspectionQueue.error;
                                    string ValidMessage = "";
                                    if (string.IsNullOrEmpty(QueueError))
                                    {
                                        // If the BDE gives no reason, a generic localized message
                                        // is added without the meter prefix.
                                        ValidMessage = localizationMgr.GetLocalizationForKey("SomethingWentWrong", updateRequest.Culture, updateRequest.TenantCode);
                                    }
                                    else
                                    {
                                        ValidMessage = meterKey + "_" + Convert.ToString(element.MeterNo) + ": " + QueueError;
                                        // Only these two range messages, matched
                                        // case-insensitively, clear IsRestricted.
                                        if (QueueError.ToLower().Contains("meter reading must be between") || QueueError.ToLower().Contains("meter reading must be equal to or greater than"))
                                        {
                                            meterResponse.IsRestricted = false;
                                        }
                                    }
                                    meterResponse.Message.Add(ValidMessage);
                                }
                                else
                                {
                                    // A successful meter sets IsUpdated to true only if no earlier
                                    // meter added a message. A later failure sets it back to
                                    // false, so it ends true only when no sent meter failed.
                                    meterResponse.IsUpdated = meterResponse.Message.Count == 0;
                                }
                            }
                        }
                    }
                }

                return meterResponse;
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace, so callers see the
                // exception exactly as it was raised.
                throw;
            }
        }

        /// <summary>
        /// Sends one equipment record and returns either an error Message or the new UnitNo
        /// together with the echoed Customer and CustMachine.
        /// </summary>
        public AddEquipmentResponse QuickAddEquipment(AddEquipmentRequest addEquipmentRequest)
        {
            try
            {
                AddEquipmentResponse Response = new AddEquipmentResponse();
                var repository = new LocalRepository(cs.SetContext(addEquipmentRequest.TenantCode));
                // In this method the user id, not an employee code, is passed as the third
                // argument of the config lookup.
                var IsRentalContractUpdate = repository.GetAppConfigDetails("RentalContractUpdate", addEquipmentRequest.TenantCode, addEquipmentRequest.UserId);
                LocalizationManager localizationMgr = new LocalizationManager();
                string meterKey = localizationMgr.GetLocalizationForKey("QuickAddEquipment", addEquipmentRequest.Culture, addEquipmentRequest.TenantCode);
                // The nested objects quickAddEquipment, quickAddEquipmentRequest, DataArea and
                // QuickAddEquipment become the nested XML elements that ToXML writes.
                quickAddEquipment quickAdd = new quickAddEquipment();
                quickAddEquipmentRequest quickAddRequest = new quickAddEquipmentRequest();
                DataArea dataArea = new DataArea();
                QuickAddEquipment equipmentToAdd = new QuickAddEquipment();
                equipmentToAdd.customer = addEquipmentRequest.Customer;
                equipmentToAdd.model = addEquipmentRequest.Model;
                equipmentToAdd.serialNo = addEquipmentRequest.SerialNo;
                equipmentToAdd.custMachine = addEquipmentRequest.CustomerMachine;
                equipmentToAdd.lineOfBusiness = addEquipmentRequest.LineOfBusinessCode;
                equipmentToAdd.source = "40";
                equipmentToAdd.user = addEquipmentRequest.UserId;
                dataArea.QuickAddEquipment = equipmentToAdd;
                quickAddRequest.DataArea= dataArea;
                quickAdd.quickAddEquipmentRequest=quickAddRequest;
                string requestParam = ToXML(quickAdd);

                string url = repository.getBDEUrl(addEquipmentRequest.Company, "QuickAddEquipment", addEquipmentRequest.TenantCode).URL;
                // Unlike UpdateMeter, the company is appended with "&", so it joins a query string
                // that the configured URL already carries.
                if (!string.IsNullOrEmpty(url) && !url.ToLower().Contains("&company=" + addEquipmentRequest.Company))
                {
                    url = url + "&Company=" + addEquipmentRequest.Company;
                }
                string QuickAdd = RestClientAPI.MakeRequest(requestParam, url,"",false);

                // The empty-reply message has no meter-style prefix, because only a single record
                // is sent.
                if (string.IsNullOrEmpty(QuickAdd))
                {
                    string BDEError = localizationMgr.GetLocalizationForKey("lbl_BDE_response_is_null", addEquipmentRequest.Culture, addEquipmentRequest.TenantCode);
                    Response.Message = BDEError;
                }
                else if (QuickAdd.ToLower().Contains("<exception>") && QuickAdd.ToLower().Contains("</exception>"))
                {
                    string AddError = QuickAdd.Replace("<exception>", "").Replace("</exception>", "").Replace("<Exception>", "").Replace("</Exception>", "");
                    AddError = AddError.Trim().ToLower().Contains("internal server error") ? "GenericBDEerror" : AddError;
                    Response.Message = AddError;
                }
                else if (QuickAdd.ToLower().Contains("<error>") && QuickAdd.ToLower().Contains("</error>"))
                {
                    // Besides the error tags, the response wrapper and DataArea tags are stripped,
                    // so only the inner error text is left as the message.
                    string AddError = QuickAdd.Replace("<error>", "").Replace("</error>", "").Replace("<Error>", "").Replace("</Error>", "").Replace("</quickAddEquipmentResponse>", "").Replace("<quickAddEquipmentResponse>", "").Replace("<DataArea>","").Replace("</DataArea>","");
                    AddError = AddError.Trim().ToLower().Contains("internal server error") ? "GenericBDEerror" : AddError;
                    Response.Message = AddError;
                }
                else
                {
                    // The fresh instance passed in only tells XMLToObject which type to
                    // deserialize. The result is cast back from object.
                    quickAddEquipmentResponse response = (quickAddEquipmentResponse)XMLToObject(QuickAdd, new quickAddEquipmentResponse());
                    // Response fields are filled only when a unit is present. Otherwise the
                    // returned Response carries neither a message nor a unit number.
                    if (response != null && response.DataArea != null && response.DataArea.QuickAddEquipment.equipDetails.unit != null)
                    {
                        Response.UnitNo = response.DataArea.QuickAddEquipment.equipDetails.unit;
                        Response.Customer = response.DataArea.QuickAddEquipment.customer;
                        Response.CustMachine = response.DataArea.QuickAddEquipment.custMachine;
                    }
                }


                return Response;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Method to convert entity object to XML string
        /// </summary>
        /// <param name="oObject"></param>
        /// <returns></returns>
        public string ToXML(Object oObject)
        {
            // Produces the serializer's XML as a string for the request body.
            try
            {

                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // The serializer is built from the object's runtime type, so a null argument
                // throws here before anything is written.
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(oObject.GetType());
                using (var xmlStream = new System.IO.MemoryStream())
                {
                    xmlSerializer.Serialize(xmlStream, oObject);
                    // Serialize leaves the stream positioned at its end. Without rewinding to 0,
                    // Load would start reading at the end and find no content.
                    xmlStream.Position = 0;
                    xmlDoc.Load(xmlStream);
                    // InnerXml is read while the stream is still open inside the using block. The
                    // document has already copied the content, so disposing the stream afterwards
                    // does not affect the returned string.
                    return xmlDoc.InnerXml;
                }
            }
            catch (Exception)
            {

                throw;
            }
        }


        #region XMLToObject
        /// <summary>
        /// Method to convert XML string to entity object
        /// </summary>
        /// <param name="XMLString"></param>
        /// <param name="oObject"></param>
        /// <returns></returns>
        public Object XMLToObject(string XMLString, Object oObject)
        {
            try
            {
                // oObject is used only for its type. The returned object is a new instance from
                // Deserialize, and the caller's instance is not filled in.
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(oObject.GetType());
                // XML that does not match the target type's root element or structure makes
                // Deserialize throw an InvalidOperationException, which the catch below rethrows.
                oObject = xmlSerializer.Deserialize(new System.IO.StringReader(XMLString));
                return oObject;

            }
            catch (Exception)
            {

                throw;
            }
        }
        #endregion
    }
}
