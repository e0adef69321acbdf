/*
 * Carries a paged, sortable rental order history query and its result: the query fields, the
 * returned contract array and an error flag.
 */
namespace eInspectionPlus.Model.Application
{
    public class RentalOrderHistory
    {
        public string businessPartnerField { get; set; }
        public long pageStartField { get; set; }
        public long rowCountField { get; set; }
        public string companyField { get; set; }
        public long totalRecordsField { get; set; }
        /// <summary>
        /// XmlIgnore keeps this flag out of the XML itself; under the XmlSerializer Specified
        /// convention, it decides whether totalRecordsField is written at all.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool totalRecordsFieldSpecified { get; set; }
        public string sortByField { get; set; }
        public string sortDirectionField { get; set; }
        public string orderNoField { get; set; }
        public string orderDateField { get; set; }
        public RentalContractDetails[] rentalContractField { get; set; }
        public string retXMLOrderHeaderField { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string retXMLOrderHeaderFieldSpecified { get; set; }
        public bool TransactionError { get; set; }
    }
}
