/*
 * Holds one page of line details for a rental order, identified by order and company number, with
 * paging counters and an error flag plus message.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class RentalOrderLines
    {
        public string orderNumberField { get; set; }
        public string companyNumberField { get; set; }
        public List<RentalContractLineDetails> rentalContractLineField { get; set; }
        public long pageStartField { get; set; }
        public long rowCountField { get; set; }
        public long totalRecordsField { get; set; }
        public string ErrorMessage { get; set; }
        public bool isError { get; set; }
    }


}
