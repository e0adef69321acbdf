/*
 * Turns one SendToId on or off for a functional point number.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstFunctionalPointSendToMapping
    {
        public int MappingId { get; set; }
        public int FunctionalPointNo { get; set; }
        public short SendToId { get; set; }
        public bool IsEnable { get; set; }
    }
}
