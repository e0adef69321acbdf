/*
 * One introduction entry: a key, its text, an image URL and a SortOrder number for ordering
 * entries.
 */
namespace eInspectionPlus.Model.Master
{
    public class Introduction
    {
        public int id { get; set; }        
        public string Key { get; set; }
        public string IntroText { get; set; }
        public string ImageUrl { get; set; }
        public int SortOrder { get; set; }
    }
}
