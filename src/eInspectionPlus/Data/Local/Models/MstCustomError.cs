/*
 * Pairs a numeric ErrorCode and a SystemErrorCode string with a description, under ErrorId.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstCustomError
    {
        public int ErrorId { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
        public string SystemErrorCode { get; set; }
    }
}
