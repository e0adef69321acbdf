/*
 * Groups the file name and URL, report name and id, and gallery and SMS links for one report, all
 * as plain strings.
 */
namespace eInspectionPlus.Model.Application
{
    public class ReportUrl
    {
        public string filename { get; set; }
        public string fileurl { get; set; }
        public string reportName { get; set; }
        public string reportPid { get; set; }
        public string galleryURL { get; set; }
        public string smsURL { get; set; }
    }
}
