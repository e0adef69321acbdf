/*
 * Four settable strings with no logic; any of them stays null if never assigned.
 */
namespace eInspectionPlus.Model.Application
{
    public class AddEquipmentResponse
    {
        public string UnitNo { get; set; }
        public string Customer { get; set; }
        public string CustMachine { get; set; }
        public string Message { get; set; }
    }
}
