/*
 * Carries a meter update for one unit: user and employee fields, company, service center and
 * tenant codes, the unit, serial and model, the activity, linked contract or service order
 * numbers, a culture string and the meters to update.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class UpdateMeterRequest
    {
        public string UserName { get; set; }
        public string UserId { get; set; }
        public string EmployeeCode { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string TenantCode { get; set; }
        public string UnitNo { get; set; }
        public string SerialNo { get; set; }
        public string ModelCode { get; set; }
        public int ActivityNo { get; set; }
        public string RentalContractNo { get; set; }
        public string RentalPositionNo { get; set; }
        public string ServiceOrderNo { get; set; }
        public string Culture { get; set; }
        /// <summary>
        /// Null unless assigned, so callers must check before iterating.
        /// </summary>
        public List<Meter> MeterList { get; set; }
    }
    /// <summary>
    /// Readings are doubles, so fractional values are allowed; each meter keeps previous, current,
    /// last and total readings plus a replaced flag, and its int fields default to 0.
    /// </summary>
    public class Meter
    {
        public int MeterNo { get; set; }
        public int MeterTypeNo { get; set; }
        public string MeterType { get; set; }
        public int SequenceNo { get; set; }
        public double PreviousReading { get; set; }
        public double CurrentReading { get; set; }
        public bool IsMeterReplaced { get; set; }
        public double LastReading { get; set; }
        public double TotalReading { get; set; }
    }
}
