/*
 * Pairs a file name with a URL, using lowercase property names.
 */
namespace eInspectionPlus.Model.IDM
{
    public class DownloadUrl
    {
        public string filename { get; set; }
        public string fileurl { get; set; }
    }
}
