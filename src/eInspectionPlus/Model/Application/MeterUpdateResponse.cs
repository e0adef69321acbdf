/*
 * Returns the same InspectionQueue type, one level under submitInspResponse.
 */
namespace eInspectionPlus.Model.Application
{
    public class MeterUpdateResponse
    {
        public SubmitInspResponse submitInspResponse { get; set; }

    }
    public class SubmitInspResponse
    {
        public InspectionQueue inspectionQueue { get; set; }
    }
}
