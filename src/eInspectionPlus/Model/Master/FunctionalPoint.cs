/*
 * Holds a numbered point, its description, the IsAllowForAbsentEqp flag and a visibility flag;
 * both flags default to false.
 */
namespace eInspectionPlus.Model.Master
{
    public class FunctionalPoint
    {
        public int FunctionalPointNo { get; set; }

        public string FunctionalPointDesc { get; set; } = string.Empty;
        public bool IsAllowForAbsentEqp { get; set; }
        public bool IsVisible { get; set; }
    }
}
