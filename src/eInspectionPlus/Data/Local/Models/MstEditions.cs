/*
 * Holds an edition's code, description and SortOrder, under EditionID.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstEditions
    {
        public int EditionID { get; set; }
        public string EditionCode { get; set; }
        public string EditionDesc { get; set; }
        public int SortOrder { get; set; }
    }
}
