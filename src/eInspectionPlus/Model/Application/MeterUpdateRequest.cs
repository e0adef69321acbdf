/*
 * Wraps one InspectionQueue record in two single-property layers, submitInspRequest and then
 * inspectionQueue, the same nesting MeterUpdateResponse uses on the way back.
 */
namespace eInspectionPlus.Model.Application
{
    public class MeterUpdateRequest
    {

        public SubmitInspRequest submitInspRequest { get; set; }
    }

    public class SubmitInspRequest
    {
        public InspectionQueue inspectionQueue { get; set; }
    }

    /// <summary>
    /// Distinct from the lowercase inspectionQueue class; C# names are case-sensitive, so the two
    /// are separate types in one namespace.
    /// </summary>
    public class InspectionQueue
    {
        public string movmentMemo { get; set; }
        public string unit { get; set; }
        public int inspectionActivity { get; set; }
        public int meterNumber { get; set; }
        /// <summary>
        /// meterReading and lastReading are doubles, while flags such as meterReplaced and damage
        /// are ints, so each is 0 when unset.
        /// </summary>
        public double meterReading { get; set; }
        public double lastReading { get; set; }
        public int meterReplaced { get; set; }
        public string userId { get; set; }
        public string empCode { get; set; }
        public int updateMode { get; set; }
        public string rentalContract { get; set; }
        public int rentalSet { get; set; }
        public int rentalPosition { get; set; }
        public int rentalSequence { get; set; }
        public int damage { get; set; }
        public string serviceOrder { get; set; }
        public int processResult { get; set; }
        public string error { get; set; }
        public int rentalUpdate { get; set; }
    }
}
