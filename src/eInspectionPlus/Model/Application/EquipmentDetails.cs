/*
 * Twenty string fields for one equipment row, adding parent unit, trade and old unit number,
 * rental customer, rental number and rental and line status values to identity and model fields
 * also found on Equipment.
 */
namespace eInspectionPlus.Model.Application
{
    public class EquipmentDetails
    {
        public string SerialNo { get; set; }
        public string BarcodeNo { get; set; }
        public string UnitNo { get; set; }
        public string PhysicalStatus { get; set; }
        public string Status { get; set; }
        public string Manufacturer { get; set; }
        public string EquipmentType { get; set; }
        public string ModelCode { get; set; }
        public string ModelDesc { get; set; }
        public string ProductCategory { get; set; }
        public string ProductCategoryDesc { get; set; }
        public string ManufacturerDesc { get; set; }
        public string ParentUnit { get; set; }
        /// <summary>
        /// IsTradeUnit is a string, not a bool, so it may hold any text or null.
        /// </summary>
        public string IsTradeUnit { get; set; }
        public string OldUnitNo { get; set; }
        public string RCCustomer { get; set; }
        public string RentalNo { get; set; }
        public string RCStatus { get; set; }
        public string LineStatus { get; set; }
        public string Thumbnail { get; set; }

    }
}
