/*
 * Pairs a string key with one search result, an Error string and an IsSubmitted flag defaulting to
 * false.
 */
namespace eInspectionPlus.Model.Application
{
    public class EquipmentListCycleCount
    {
        public string key { get; set; }
        public EquipmentListForCycleCountSearch value { get; set; }
        public string Error { get; set; }
        public bool IsSubmitted { get; set; }
    }
}
