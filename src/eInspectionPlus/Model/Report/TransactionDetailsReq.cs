/*
 * Request for transaction reports: company and inclusive date range to filter on, plus tenant,
 * calling user and employee code.
 */
using System;

namespace eInspectionPlus.Model.Report
{
    public class TransactionDetailsReq
    {
        public string Company { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string TenantCode { get; set; }
        public string CurrentUser { get; set; }
        public string EmployeeCode { get; set; }
    }
}
