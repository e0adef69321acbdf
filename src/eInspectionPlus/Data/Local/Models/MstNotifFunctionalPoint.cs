/*
 * Describes one notification functional point: number, code, description, module, ERP activity id,
 * and the IsVisible, IsAllowForAbsentEqp and IsActive flags.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstNotifFunctionalPoint
    {
        public int FunctionalPointId { get; set; }
        public int FunctionalPointNo { get; set; }
        public string FunctionalPointCode { get; set; }
        public string FunctionalPointDescription { get; set; }
        public short ModuleId { get; set; }
        public int ErpActivityId { get; set; }
        public bool IsVisible { get; set; }
        public bool IsAllowForAbsentEqp { get; set; }
        public bool IsActive { get; set; }
    }
}
