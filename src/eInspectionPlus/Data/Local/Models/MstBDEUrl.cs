/*
 * Maps a company and service name to one URL.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstBDEUrl
    {
        public int BDEUrlId { get; set; }
        public string Company { get; set; }
        public string ServiceName { get; set; }
        public string URL { get; set; }
    }
}
