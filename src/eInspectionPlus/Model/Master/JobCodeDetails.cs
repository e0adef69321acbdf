/*
 * Holds a job's ID, code and description, all as strings.
 */
namespace eInspectionPlus.Model.Master
{
    public class JobCodeDetails
    {
        public string JobID { get; set; }
        public string JobCode { get; set; }
        public string JobCodeDescription { get; set; }
    }
}
