/*
 * Plain data holder for one user: user name, full name, email, plus UPNUsername and SAMUsername
 * strings.
 */
namespace eInspectionPlus.Model.Master
{
    public class ADUsers
    {
        public string userName { get; set; }
        public string fullName { get; set; }
        public string emailId { get; set; }
        public string UPNUsername { get; set; }
        public string SAMUsername { get; set; }
    }
}
