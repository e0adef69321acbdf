/*
 * One function of an activity; getFunctionsByActivity returns the active rows of an ActivityNo,
 * ordered by SequenceNo, as name, sequence and feature key.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstActivityFunction
    {
        public int ActivityFunctionId { get; set; }
        public int ActivityNo { get; set; }
        public string FunctionName { get; set; }
        public int SequenceNo { get; set; }
        public string FeatureKey { get; set; }
        public bool IsActive { get; set; }
    }
}
