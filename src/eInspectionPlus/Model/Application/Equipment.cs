/*
 * Fifteen string fields for one equipment unit: serial, RFID, unit and barcode numbers, physical
 * and general status, a thumbnail, and owner and current office. Manufacturer, model and product
 * category each come as a code plus a Desc field, and all values stay null until set.
 */
namespace eInspectionPlus.Model.Application
{
    public class Equipment
    {
        public string SerialNo { get; set; }

        public string RFIDNo { get; set; }

        public string UnitNo { get; set; }

        public string PhysicalStatus { get; set; }

        public string Status { get; set; }

        public string Manufacturer { get; set; }

        public string ManufacturerDesc { get; set; }

        public string ModelCode { get; set; }

        public string ModelDesc { get; set; }

        public string Thumbnail { get; set; }

        public string ProductCategory { get; set; }

        public string ProductCategoryDesc { get; set; }

        public string BarcodeNo { get; set; }

        public string OwnerOffice { get; set; }

        public string CurrentOffice { get; set; }
    }
}
