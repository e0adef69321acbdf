/*
 * Request and response shapes for three rental lookups: contract lines, equipment transaction
 * details and order history. Each request wraps a list of query objects; responses return data
 * either under DataArea or directly, some beside an ErrorMessage and an isError flag.
 * ESAOrderLines appears in both the request list and the response DataArea, and several lists
 * carry XmlArray names that set their wrapper element under XmlSerializer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace eInspectionPlus.Model.Rental
{
    /// <summary>
    /// Keeps request, response and error state in one object; isError starts false and ErrorMessage
    /// null.
    /// </summary>
    public class FetchRentalContractLines
    {
        public FetchRentalContractLinesRequest FetchRentalContractLinesRequest { get; set; }
        public FetchRentalContractLinesResponse FetchRentalContractLinesResponse { get; set; }
        public string? ErrorMessage { get; set; }
        public bool isError { get; set; }
    }
    public class FetchRentalContractLinesRequest
    {
       public List<ESAOrderLines> ESAOrderLines { get; set; }
    }
    public class ESAOrderLines
    {
        public string? orderNumber { get; set; }
        public string? companyNumber { get; set; }
        public string? model { get; set; }
        public string? serialNumber { get; set; }
        public string? lineStatus { get; set; }
        public string? sortBy { get; set; }
        public string? sortDirection { get; set; } 
        /// <summary>
        /// These four counters are plain ints that read 0 unless assigned, so a missing value looks
        /// the same as an explicit zero.
        /// </summary>
        public int pageStart { get; set; }
        public int rowCount { get; set; }
        public int totalRecords { get; set; }
        public int setNumber { get; set; }
        /// <summary>
        /// XmlSerializer writes this list as an inner ESAOrderLines element holding one
        /// RentalContractLine element per item, so the name appears at two levels.
        /// </summary>
        [XmlArray("ESAOrderLines")]
        public List<RentalContractLine> rentalContractLine { get; set; }
    }
    public class RentalContractLine
    {
        public string? rentalPositionNumber { get; set; }
        public string? rentalSequenceNumber { get; set; }
        public string? rentalLineType { get; set; }
        public string? rentalUnitNumber { get; set; }
        public string? rentalUnitDescription { get; set; }
        public string? rentalSerialNumber { get; set; }
        public string? rentalModelCode { get; set; }
        public string? rentalModelDescription { get; set; }
        public string? rentalManufacturer { get; set; }
        public string? rentalChargeCode { get; set; }
        public string? rentalAmount { get; set; }
        public string? rentalTaxAmount { get; set; }
        public string? rentalTotalAmount { get; set; }
        /// <summary>
        /// rentalInsurance is a decimal defaulting to 0, while the other amounts are strings that
        /// need parsing before arithmetic.
        /// </summary>
        public decimal rentalInsurance { get; set; }
        public string? rentalStartDate { get; set; }
        public string? rentalEndDate { get; set; }
        public string? rentalPlannedDeliveryDate { get; set; }
        /// <summary>
        /// Declared non-nullable but not initialized, so it is null until set.
        /// </summary>
        public string rentalStatus { get; set; }
    }
    /// <summary>
    /// Line data sits two levels down, DataArea then ESAOrderLines, and either level may be null.
    /// </summary>
    public class FetchRentalContractLinesResponse
    {
        public DataArea DataArea { get; set; }
    }

    public class DataArea
    {
        public ESAOrderLines ESAOrderLines { get; set; }
    }

    public class GetEquipmentTransactionDetailsRequest
    {
        /// <summary>
        /// Under XmlSerializer the list becomes an INSPRequest wrapper with one
        /// INSPEquipmentTransaction element per item.
        /// </summary>
        [XmlArray("INSPRequest")]
        public List<INSPEquipmentTransaction> INSPEquipmentTransaction { get; set; }
    }
    public class INSPEquipmentTransaction
    {
        public string Company { get; set; }
        public string EquipmentNumber { get; set; }
        public string EquipmentTransaction { get; set; }
        public string ShipFromAddress { get; set; }
        public string ShipToAddress { get; set; }
        public string LocationAddress { get; set; }
        public string EquipmentLineStatus { get; set; }
        public string Customer { get; set; }
        public string Response { get; set; }
    }

    public class getEquipmentTransactionDetailsResponse
    {
        /// <summary>
        /// The same item type is wrapped as INSPResponse here, so one item type is read and written
        /// under two wrapper names.
        /// </summary>
        [XmlArray("INSPResponse")]
        public List<INSPEquipmentTransaction> INSPEquipmentTransaction { get; set; }
        public string? ErrorMessage { get; set; }
        public bool isError { get; set; }
    }

    public class GetRentalSalesOrderRequest
    {
        /// <summary>
        /// The wrapper name matches the item type, so each item is an ESAOrderHistory element
        /// inside an ESAOrderHistory wrapper.
        /// </summary>
        [XmlArray("ESAOrderHistory")]
        public List<ESAOrderHistory> ESAOrderHistory { get; set; }
    }
    public class ESAOrderHistory
    {
        public string businessPartner { get; set; }
        public int pageStart { get; set; }
        public int rowCount { get; set; }
        public string company { get; set; }
        public int totalRecords { get; set; }
        public string sortBy { get; set; }
        public string sortDirection { get; set; }
        public string orderNo { get; set; }
        public string orderDate { get; set; }
        public string status { get; set; }
        public RentalContract rentalContract { get; set; }
        public int retXMLOrderHeader { get; set; }
    }

    public class GetRentalSalesOrderResponse
    {
        public ESAOrderHistory ESAOrderHistory { get; set; }
        public string? ErrorMessage { get; set; }
        public bool isError { get; set; }
    }
}
