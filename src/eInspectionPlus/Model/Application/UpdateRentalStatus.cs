/*
 * Carries a rental status change for one unit on a contract, with the old and new status and a
 * message. It also holds the related inspections as RentalStatusInspectionDetails, the employee
 * code, one question with its code and answer, and an error flag.
 */
namespace eInspectionPlus.Model.Application
{
    public class UpdateRentalStatus
    {
        public string RentContNo { get; set; }
        public string Unit { get; set; }
        public string OldStatus { get; set; }
        public string NewStatus { get; set; }
        public string Mesg { get; set; }
        public RentalStatusInspectionDetails[] InspectionDetails { get; set; }
        public string EmployeeCode { get; set; }
        public string QuestionCode { get; set; }
        public string Answer { get; set; }
        public string Question { get; set; }
        public bool IsError { get; set; }
    }
}
