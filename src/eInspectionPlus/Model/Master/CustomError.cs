/*
 * Describes one error entry, pairing a text system code with a numeric code, a description,
 * details and audit fields; its non-nullable strings are null until set.
 */
using System;

namespace eInspectionPlus.Model.Master
{
    public class CustomError
    {
        public int ErrorId { get; set; }
        public string SystemErrorCode { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
        public string ErrorDetails { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
    }
}
