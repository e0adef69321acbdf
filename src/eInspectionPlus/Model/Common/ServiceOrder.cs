/*
 * Holds a company, an activity name and number, and an IsAuthorized flag.
 */
namespace eInspectionPlus.Model.Common
{
    public class ServiceOrder
    {        
        public string Company { get; set; }        
        public string ActivityName { get; set; }        
        public int ActivityNo { get; set; }
        public bool IsAuthorized { get; set; }
    }
}
