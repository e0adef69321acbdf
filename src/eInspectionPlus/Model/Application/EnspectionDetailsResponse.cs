/*
 * Mirrors the request nesting, wrapping the same inspectionQueue type one level under
 * createInspDetailResponse.
 */
namespace eInspectionPlus.Model.Application
{
    public class EnspectionDetailsResponse
    {
        public CreateInspDetailResponse createInspDetailResponse { get; set; }
    }
    public class CreateInspDetailResponse
    {
        public inspectionQueue inspectionQueue { get; set; }
    }
}
