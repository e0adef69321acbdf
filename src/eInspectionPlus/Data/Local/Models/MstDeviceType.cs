/*
 * Names one device type, with a soft-delete flag.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstDeviceType
    {
        public int DeviceId { get; set; }
        public string DeviceType { get; set; }
        public bool IsDelete { get; set; }
    }
}
