/*
 * Names one SendToId entry by its short id.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstNotifSendTo
    {
        public short SendToId { get; set; }
        public string SendToName { get; set; }
    }
}
