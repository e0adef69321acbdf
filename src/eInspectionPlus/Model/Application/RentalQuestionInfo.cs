/*
 * Holds one question, its code, the given answer and the inspection number it belongs to, all as
 * strings.
 */
namespace eInspectionPlus.Model.Application
{
    public class RentalQuestionInfo
    {
        public string Question { get; set; }
        public string QuestionCode { get; set; }
        public string Answer { get; set; }
        public string InspectionNo { get; set; }
    }
}
