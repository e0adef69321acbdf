/*
 * Describes one rental contract row: number, customer, status, a record total, and nullable
 * planned start and end dates that stay null when missing.
 */
using System;

namespace eInspectionPlus.Model.Application
{
    public class RentalSales
    {
        public string ContractNo { get; set; }
        public string CustomerName { get; set; }
        public string CustomerCode { get; set; }
        public DateTime? PlannedStartDate { get; set; }
        public DateTime? PlannedEndDate { get; set; }
        public string Status { get; set; }
        public double TotalRecords { get; set; }
    }
}
