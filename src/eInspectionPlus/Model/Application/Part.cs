/*
 * Four strings identifying a part by item, part number and suffix, plus a thumbnail.
 */
namespace eInspectionPlus.Model.Application
{
    public class Part
    {
        public string Item { get; set; }
        public string PartNo { get; set; }       

        public string Suffix { get; set; }

        public string Thumbnail { get; set; }
    }
}
