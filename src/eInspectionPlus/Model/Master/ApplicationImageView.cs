/*
 * Carries one application image: an integer id, its path and raw bytes.
 */
namespace eInspectionPlus.Model.Master
{
    public class ApplicationImageView
    {
        public int AppImageId { get; set; }
        public string ImagePath { get; set; }
        public byte[] Image { get; set; }
    }
}
