/*
 * Wraps one inspectionQueue record in two single-property layers, the request and then
 * createInspDetailRequest, so a serializer writes it as an object nested two levels deep. The same
 * inspectionQueue type is reused by the response wrapper, so any change to its members affects
 * both directions.
 */
using System;

namespace eInspectionPlus.Model.Application
{
    public class EnspectionDetailsRequest
    {
        public CreateInspDetailRequest createInspDetailRequest { get; set; }
    }
    public class CreateInspDetailRequest
    {
        public inspectionQueue inspectionQueue { get; set; }
    }
    /// <summary>
    /// Lowercase class and member names are used as they stand; with default serializer settings
    /// the member names are the names read and written, so renaming one changes the wire shape.
    /// </summary>
    public class inspectionQueue
    {
        public string unitNumber { get; set; }
        public int sequence { get; set; }
        /// <summary>
        /// Numeric and DateTime members are value types, so an unset one is sent as 0 or
        /// DateTime.MinValue rather than left out.
        /// </summary>
        public DateTime dateTime { get; set; }
        public int type { get; set; }
        public string employee { get; set; }
        public string transactionNumber { get; set; }
        public string currentOffice { get; set; }
        public double currentMeter { get; set; }
        public int meterSequence { get; set; }
        public int rentReady { get; set; }
        public string ownerOffice { get; set; }
        public string cycleCountOffice { get; set; }
        public int countNumber { get; set; }
        public int cycleOrderProcessed { get; set; }
        public string message { get; set; }
        public string serialNumber { get; set; }
        public int origin { get; set; }
        public string orderNumber { get; set; }
        public int orderPosition { get; set; }
        public int orderSequence { get; set; }
        public string transferOrder { get; set; }
        public int transferOrderSet { get; set; }
        public int transferOrderProcessed { get; set; }
        public int processResult { get; set; }
        public string error { get; set; }
    }
}
