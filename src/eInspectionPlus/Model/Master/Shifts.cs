/*
 * Pairs a service center with a nullable shift id.
 */
namespace eInspectionPlus.Model.Master
{
    public class Shifts
    {        
        public string ServiceCenter { get; set; }
        public int? ShiftID { get; set; }
    }
}
