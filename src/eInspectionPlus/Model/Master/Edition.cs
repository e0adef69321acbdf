/*
 * Holds an edition's numeric id, code and description.
 */
namespace eInspectionPlus.Model.Master
{
    public class Edition
    {
        public int EditionID { get; set; }
        public string EditionCode { get; set; }
        public string EditionDesc { get; set; }
    }
}
