/*
 * Names a file, its type and its path, using lowercase property names.
 */
namespace eInspectionPlus.Model.Email
{
    public class FileAttachment
    {
        public string filename { get; set; }
        public string filetype { get; set; }
        public string filepath { get; set; }
    }
}
