/*
 * Rental data for one unit: customer, contract and position strings, a question-answer string
 * beside a RentalQuestionInfo object, status text, an IsStatusUpdated flag, a return date string
 * and an int SetNo that defaults to 0.
 */
namespace eInspectionPlus.Model.Application
{
    public class RentalInfo
    {

        public string UnitNumber { get; set; }
        public string Customer { get; set; }

        public string CustomerCode { get; set; }
        public string RentalContractNo { get; set; }
        public string RentalPositionNo { get; set; }

        public string QuestionAnswerStack { get; set; }
        public RentalQuestionInfo QuestionInfo { get; set; }
        public string Message { get; set; }
        public string RentalStatus { get; set; }
        public bool IsStatusUpdated { get; set; }

        public string RentalReturnDate { get; set; }
        public int SetNo { get; set; }
    }
}
