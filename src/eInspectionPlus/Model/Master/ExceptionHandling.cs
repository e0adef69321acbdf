/*
 * Records one caught exception: its referrer and source, message, stack trace and type, the
 * procedure and request data involved, and the tenant and employee it concerned.
 */
using System;

namespace eInspectionPlus.Model.Master
{
    public class ExceptionHandling
    {
        public int ExceptionHandlingId { get; set; }
        /// <summary>
        /// ErrorId is a plain int, so it reads 0 until assigned.
        /// </summary>
        public int ErrorId { get; set; }
        public string? Referrer { get; set; }
        public string? Source { get; set; }
        public string? Message { get; set; }
        public string? StackTrace { get; set; }
        public string? ExceptionType { get; set; }
        public string? ProcedureName { get; set; }
        public string? RequestData { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
        public string? SystemErrorCode { get; set; }
        public string? TenantCode { get; set; }
        public string? EmployeeCode { get; set; }
    }
}
