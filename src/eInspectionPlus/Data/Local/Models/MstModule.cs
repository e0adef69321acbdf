/*
 * Names one module by its short id; AuthorizedAppsManager offers only ids above zero.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstModule
    {
        public short ModuleId { get; set; }
        public string ModuleName { get; set; }
    }
}
