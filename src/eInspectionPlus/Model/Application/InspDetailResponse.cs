/*
 * A bool Result, false by default, with a message string.
 */
namespace eInspectionPlus.Model.Application
{
    public class InspDetailResponse
    {
        public bool Result { get; set; }
        public string Message { get; set; }
    }
}
