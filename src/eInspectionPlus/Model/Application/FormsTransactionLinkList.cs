/*
 * Groups a transaction id with a list of ReportUrl entries and tenant, employee, contract and
 * session strings; IDMEnabled is a string rather than a bool.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class FormsTransactionLinkList
    {

        public string TransactionId { get; set; }
        public List<ReportUrl> ReportUrls { get; set; }
        public string TenantCode { get; set; }
        public string EmployeeCode { get; set; }
        public string RentalContractNo { get; set; }
        public string IDMSession { get; set; }

        public string IDMEnabled { get; set; }

    }
}
