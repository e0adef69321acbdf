/*
 * Maps a device type to a vendor, both as strings.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstVendorMapping
    {
        public int VendorMappingID { get; set; }
        public string DeviceType { get; set; }
        public string Vendor { get; set; }
    }
}
