/*
 * Pairs a device type with a vendor under a VendorMappingID, plus an EnumData string.
 */
namespace eInspectionPlus.Model.Master
{
    public class Vendors
    {
        public int VendorMappingID { get; set; }
        public string DeviceType { get; set; }
        public string Vendor { get; set; }
        public string EnumData { get; set; }
    }
}
