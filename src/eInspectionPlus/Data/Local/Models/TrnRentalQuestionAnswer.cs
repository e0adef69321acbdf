/*
 * Holds question-answer data for a transaction as text, with an error message, an inspection
 * number and a status-updated flag.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class TrnRentalQuestionAnswer
    {
        public int QuestionAnswerId { get; set; }
        public int TransactionId { get; set; }
        public string QuestionAnswerData { get; set; }
        public string ErrorMessage { get; set; }
        public string eXtendInspectionNo { get; set; }
        public bool IsStatusUpdated { get; set; }
    }
}
