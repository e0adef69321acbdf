/*
 * Holds one introduction entry as a key and image URL, ordered by SortOrder, with a soft-delete
 * flag.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstIntroduction
    {
        public int IntroductionId { get; set; }
        public string Key { get; set; }
        public string ImageUrl { get; set; }
        public int SortOrder { get; set; }
        public bool IsDelete { get; set; }
    }
}
