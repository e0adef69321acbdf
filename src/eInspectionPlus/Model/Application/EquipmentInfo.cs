/*
 * Thirty-three string fields for one unit, carrying many of the same values as
 * EquipmentConfiguration, some under other names such as Model and EquipmentDesc, plus meter, RFID
 * tag, rental contract and response line values. Every value is text, so any numeric or yes/no
 * meaning is up to the code that reads it.
 */
namespace eInspectionPlus.Model.Application
{
    public class EquipmentInfo
    {
        public string UnitNo { get; set; }
        public string SerialNo { get; set; }

        public string MyProperty { get; set; }
        public string Model { get; set; }
        public string ModelDesc { get; set; }
        public string ProductCategory { get; set; }
        public string ProductCategoryDesc { get; set; }
        public string Manufacturer { get; set; }
        public string ManufacturerDesc { get; set; }
        public string EquipmentType { get; set; }
        public string ResponseLinesID { get; set; }
        public string PhysicalStatus { get; set; }
        public string Status { get; set; }
        public string ParentUnit { get; set; }
        public string ConfigurationCode { get; set; }
        public string EquipmentDesc { get; set; }
        public string Company { get; set; }
        public string FleetStatus { get; set; }
        /// <summary>
        /// MeterReading is a string here, whereas InspectionQueue.meterReading is a double, so
        /// moving a value between them needs parsing.
        /// </summary>
        public string MeterReading { get; set; }
        public string RFIDTagNumber { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string CustomerAddress { get; set; }
        public string CustomerPhone { get; set; }
        public string RentReady { get; set; }
        public string RentalContractNo { get; set; }

        /// <summary>
        /// Named IsTradeInUnit, not IsTradeUnit as on EquipmentConfiguration and EquipmentDetails.
        /// </summary>
        public string IsTradeInUnit { get; set; }

        public string OldUnitNo { get; set; }
        public string ProductLine { get; set; }
        public string ProductLineDesc { get; set; }
        public string BarcodeNo { get; set; }
        public string LOBCODE { get; set; }
        public string LOBDESC { get; set; }
    }
}
