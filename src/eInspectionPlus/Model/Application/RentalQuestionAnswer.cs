/*
 * Carries the question-and-answer data for one unit's activity in a transaction, with the previous
 * activity's number, transaction id and status, an error message and whether a status update
 * happened.
 */
namespace eInspectionPlus.Model.Application
{
    public class RentalQuestionAnswer
    {
        public int TransactionId { get; set; }
        public string UnitNo { get; set; }
        public string Activity { get; set; }
        public int PrevActivity { get; set; }
        public int PrevActivityTransId { get; set; }
        public bool PrevActivityStatus { get; set; }
        public string QuestionAnswerData { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsStatusUpdated { get; set; }
    }
}
