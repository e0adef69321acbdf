/*
 * Plain holder of one user's ObjectId, user name, full name and email address, all as strings.
 */
namespace eInspectionPlus.Model.Master
{
    public class AzureADUsers
    {
        public string ObjectId { get; set; }
        public string userName { get; set; }
        public string fullName { get; set; }
        public string emailId { get; set; }
    }
}
