/*
 * A function name, its int SequenceNo and a feature key string.
 */
namespace eInspectionPlus.Model.Application
{
    public class Functionalities
    {
        public string FunctionName { get; set; }
        public int SequenceNo { get; set; }
        public string FeatureKey { get; set; }

    }
}
