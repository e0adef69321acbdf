/*
 * Records one logged exception: error id, referrer, source, message, stack trace, exception type,
 * procedure name and request data, with when and by whom.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class TrnExceptionHandling
    {
        public int ExceptionHandlingId { get; set; }
        public int ErrorId { get; set; }
        public string Referrer { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }
        public string StackTrace { get; set; }
        public string ExceptionType { get; set; }
        public string ProcedureName { get; set; }
        public string RequestData { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
    }
}
