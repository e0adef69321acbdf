/*
 * Maps a company, module, sub-module and kiosk, all kept as strings, to one path.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstBHLPath
    {
        public int BHLPathId { get; set; }
        public string Company { get; set; }
        public string ModuleId { get; set; }
        public string SubModuleId { get; set; }
        public string KioskId { get; set; }
        public string Path { get; set; }
    }
}
