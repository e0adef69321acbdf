/*
 * Eighteen string fields for one part: identity, source, manufacturer, group and type, then parent
 * unit, trade unit, rental and line status fields whose names match members of EquipmentDetails.
 * None is validated, so any may be null.
 */
namespace eInspectionPlus.Model.Application
{
    public class PartDetails
    {
        public string Item { get; set; }
        public string PartNo { get; set; }
        public string PartDesc { get; set; }
        public string Suffix { get; set; }
        public string Source { get; set; }
        public string Manufacturer { get; set; }
        public string ManufacturerDesc { get; set; }
        public string PartGroup { get; set; }
        public string PartGroupDesc { get; set; }
        public string PartType { get; set; }
        public string ParentUnit { get; set; }
        public string IsTradeUnit { get; set; }
        public string OldUnitNo { get; set; }
        public string RCCustomer { get; set; }
        public string RentalNo { get; set; }
        public string RCStatus { get; set; }
        public string LineStatus { get; set; }
        public string Thumbnail { get; set; }
    }
}
