/*
 * Builds ERP integration requests from the caller's arguments, posts each with
 * RestClientAPI.MakeRequest, and turns the reply into the caller's model. The rental, transaction
 * and status calls serialize an XML message with ToXML and read the reply with XMLToObject, which
 * uses only the type of the instance it is given. CreateServiceOrder sends and reads JSON instead.
 * Contract lines and status replies are copied field by field out of the nested DataArea into
 * flatter result models. No state is kept between calls, and each exception from the network, the
 * serializers or a conversion reaches the caller unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using eInspectionPlus.Common;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Rental;
using eInspectionPlus.Model.Service;

namespace eInspectionPlus.BDE.Equipment
{
    /// <summary>
    /// Calls the ERP integration service ("BDE") for rental contracts, unit transactions and service orders.
    /// The rental calls exchange the XML of the Model.Rental messages, the service order call JSON.
    /// </summary>
    public class BDEManager
    {
        public GetRentalSalesOrderResponse GetRentalOrderHistory(string company, string url, string contractNo, string customerCode)
        {
            try
            {
                // A single history entry is sent, with rowCount limiting the reply to one row.
                var request = new GetRentalSalesOrderRequest
                {
                    ESAOrderHistory = new List<ESAOrderHistory>
                    {
                        new ESAOrderHistory { company = company, orderNo = contractNo, businessPartner = customerCode, rowCount = 1, retXMLOrderHeader = 1 }
                    }
                };
                // The empty token makes MakeRequest send no Authorization header, and isJson false
                // sends the body as application/xml.
                var response = RestClientAPI.MakeRequest(ToXML(request), url, "", false);
                // An empty or non-XML reply makes XmlSerializer throw InvalidOperationException
                // instead of returning null.
                return (GetRentalSalesOrderResponse)XMLToObject(response, new GetRentalSalesOrderResponse());
            }
            catch (Exception)
            {
                throw;
            }
        }

        public RentalOrderLines GetRentalContractLines(string company, string url, string contractNo, int setNo)
        {
            try
            {
                // One page of at most 100 lines is asked for, for the given contract and set
                // number.
                var request = new FetchRentalContractLines
                {
                    FetchRentalContractLinesRequest = new FetchRentalContractLinesRequest
                    {
                        ESAOrderLines = new List<ESAOrderLines>
                        {
                            new ESAOrderLines { orderNumber = contractNo, companyNumber = company, setNumber = setNo, rowCount = 100 }
                        }
                    }
                };
                var response = RestClientAPI.MakeRequest(ToXML(request), url, "", false);
                var result = (FetchRentalContractLines)XMLToObject(response, new FetchRentalContractLines());

                // The error flags are copied before the lines are read, so the caller still sees
                // isError when the reply carries no lines.
                var orderLines = new RentalOrderLines { ErrorMessage = result.ErrorMessage, isError = result.isError };
                // A missing response, DataArea or ESAOrderLines leaves every line field of the
                // result at its default value.
                var lines = result.FetchRentalContractLinesResponse?.DataArea?.ESAOrderLines;
                if (lines != null)
                {
                    orderLines.orderNumberField = lines.orderNumber;
                    orderLines.companyNumberField = lines.companyNumber;
                    orderLines.pageStartField = lines.pageStart;
                    orderLines.rowCountField = lines.rowCount;
                    orderLines.totalRecordsField = lines.totalRecords;
                    orderLines.rentalContractLineField = (lines.rentalContractLine ?? new List<RentalContractLine>()).Select(x => new RentalContractLineDetails
                    {
                        rentalPositionNumberField = x.rentalPositionNumber,
                        rentalSequenceNumberField = x.rentalSequenceNumber,
                        rentalLineTypeField = x.rentalLineType,
                        rentalUnitNumberField = x.rentalUnitNumber,
                        rentalUnitDescriptionField = x.rentalUnitDescription,
                        rentalSerialNumberField = x.rentalSerialNumber,
                        rentalModelCodeField = x.rentalModelCode,
                        rentalModelDescriptionField = x.rentalModelDescription,
                        rentalManufacturerField = x.rentalManufacturer,
                        rentalChargeCodeField = x.rentalChargeCode,
                        rentalAmountField = Convert.ToDouble(x.rentalAmount),
                        rentalTaxAmountField = Convert.ToDouble(x.rentalTaxAmount),
                        rentalTotalAmountField = Convert.ToDouble(x.rentalTotalAmount),
                        rentalInsuranceField = Convert.ToDouble(x.rentalInsurance),
                        rentalStartDateField = x.rentalStartDate,
                        rentalEndDateField = x.rentalEndDate,
                        rentalPlannedDeliveryDateField = x.rentalPlannedDeliveryDate,
                        rentalStatusField = x.rentalStatus
                    }).ToList();
                }
                return orderLines;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public getEquipmentTransactionDetailsResponse GetEquipmentTransactionDetails(string company, string url, string unitNo)
        {
            try
            {
                // The transaction lookup is keyed by company and unit number only.
                var request = new GetEquipmentTransactionDetailsRequest
                {
                    INSPEquipmentTransaction = new List<INSPEquipmentTransaction> { new INSPEquipmentTransaction { Company = company, EquipmentNumber = unitNo } }
                };
                var response = RestClientAPI.MakeRequest(ToXML(request), url, "", false);
                return (getEquipmentTransactionDetailsResponse)XMLToObject(response, new getEquipmentTransactionDetailsResponse());
            }
            catch (Exception)
            {
                throw;
            }
        }

        public UpdateRentalStatus UpdateContractStatusInExtend(string company, string url, RentalInfo rentalInfo, string employeeCode)
        {
            try
            {
                var request = new changeStatusOfRentalLines
                {
                    changeStatusOfRentalLinesRequest = new changeStatusOfRentalLinesRequest
                    {
                        RentalContractLinesStatus = new List<RentalContractLinesStatus>
                        {
                            new RentalContractLinesStatus
                            {
                                // When QuestionInfo is null, both questionCode and question are
                                // sent as null rather than throwing.
                                rentContNo = rentalInfo.RentalContractNo,
                                unit = rentalInfo.UnitNumber,
                                employeeCode = employeeCode,
                                questionCode = rentalInfo.QuestionInfo?.QuestionCode,
                                question = rentalInfo.QuestionInfo?.Question,
                                answer = rentalInfo.QuestionAnswerStack,
                                returnDate = rentalInfo.RentalReturnDate
                            }
                        }
                    }
                };
                // The company goes in the query string, not in the XML body.
                var response = RestClientAPI.MakeRequest(ToXML(request), url + "?Company=" + company, "", false);
                // The empty reply is checked before deserializing, because an empty string would
                // make XmlSerializer throw.
                if (string.IsNullOrEmpty(response))
                    return null;

                // Only the status block under DataArea is read. If any level of it is missing, the
                // method returns null.
                var status = ((changeStatusOfRentalLines)XMLToObject(response, new changeStatusOfRentalLines()))
                    .changeStatusOfRentalLinesResponse?.DataArea?.RentalContractLinesStatus;
                if (status == null)
                    return null;

                // A null inspectionDetails list becomes an empty array, so callers can enumerate
                // InspectionDetails without a null check.
                return new UpdateRentalStatus
                {
                    RentContNo = status.rentContNo,
                    Unit = status.unit,
                    OldStatus = status.oldStatus,
                    NewStatus = status.newStatus,
                    Mesg = status.mesg,
                    InspectionDetails = (status.inspectionDetails ?? new List<inspectionDetails>())
                        .Select(x => new RentalStatusInspectionDetails { UnitNo = x.unitNo, InspectionNo = x.inspectionNo }).ToArray(),
                    EmployeeCode = status.employeeCode,
                    QuestionCode = status.questionCode,
                    Question = status.question,
                    Answer = status.answer
                };
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ServiceOrderDetails CreateServiceOrder(int eInspectionId, string unitNo, string company, string serviceCenter, string url,
            int chargeableJobCodeId, int nonChargeableJobCodeId, List<Localization> localization)
        {
            try
            {
                // The numeric ids are sent as strings, and OrderOrigin is fixed for every order
                // created here.
                var request = new CreateServiceOrderRequest
                {
                    ServiceOrderDetail = new ServiceOrderDetail
                    {
                        UnitNo = unitNo,
                        ServiceCenter = serviceCenter,
                        InspectionNumber = eInspectionId.ToString(),
                        ChargeableSegmentJobCodeUID = chargeableJobCodeId.ToString(),
                        NonChargeableSegmentJobCodeUID = nonChargeableJobCodeId.ToString(),
                        OrderOrigin = "eInspectionPlus"
                    }
                };
                // This call differs from the XML calls: isJson true sends application/json, and
                // the reply is parsed with Json.NET.
                var response = RestClientAPI.MakeRequest(Newtonsoft.Json.JsonConvert.SerializeObject(request), url + "?Company=" + company, "", true);

                // InspectionId is set before the reply is examined, so every result carries it,
                // whichever branch runs below.
                var serviceOrderDetails = new ServiceOrderDetails { InspectionId = eInspectionId.ToString() };
                // An empty reply, or the JSON literal null, leaves detail null and takes the
                // localized-message branch.
                var detail = string.IsNullOrEmpty(response) ? null
                    : Newtonsoft.Json.JsonConvert.DeserializeObject<CreateServiceOrderResponse>(response)?.ServiceOrderDetail;
                if (detail == null)
                {
                    // The message is looked up by resource key and is null when the key is absent.
                    // A null localization list makes Where throw ArgumentNullException.
                    serviceOrderDetails.ServiceOrderMessage = localization.Where(x => x.ResourceKey == "lbl_BDE_response_is_null").Select(x => x.ResourceValue).FirstOrDefault();
                }
                else
                {
                    serviceOrderDetails.ServiceOrderNumber = detail.OrderNumber;
                    // Success means only that an order number came back, so a reply that has
                    // errors but no number reports false.
                    serviceOrderDetails.ServiceOrderStatus = !string.IsNullOrEmpty(detail.OrderNumber);
                    // The non-empty texts are joined with a space. For example, "Unit busy" and
                    // "Bad SC" give "Unit busy Bad SC", and two empty texts give "".
                    serviceOrderDetails.ServiceOrderBDEMessage = string.Join(" ", new[] { detail.OrderCreationErrors, detail.ValidationMessages }.Where(x => !string.IsNullOrEmpty(x)));
                    // On this path the user-facing message is the integration service's own text,
                    // not a localized one.
                    serviceOrderDetails.ServiceOrderMessage = serviceOrderDetails.ServiceOrderBDEMessage;
                }
                return serviceOrderDetails;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The object is serialized into a stream, the stream is rewound, and the XML is loaded
        /// into an XmlDocument. InnerXml then returns the markup as one string.
        /// </summary>
        private string ToXML(object oObject)
        {
            var xmlDoc = new XmlDocument();
            var xmlSerializer = new XmlSerializer(oObject.GetType());
            using (var xmlStream = new MemoryStream())
            {
                xmlSerializer.Serialize(xmlStream, oObject);
                // Without rewinding, Load would start reading at the end of the stream and fail.
                xmlStream.Position = 0;
                // XmlDocument's PreserveWhitespace is false by default, so the serializer's
                // indentation is dropped from the text sent.
                xmlDoc.Load(xmlStream);
                return xmlDoc.InnerXml;
            }
        }

        /// <summary>
        /// The second argument serves only to pick the target type, and the caller casts the result
        /// back to that type.
        /// </summary>
        private object XMLToObject(string XMLString, object oObject)
        {
            var xmlSerializer = new XmlSerializer(oObject.GetType());
            return xmlSerializer.Deserialize(new StringReader(XMLString));
        }
    }
}
