/*
 * One row of an upload status report: the transaction, its company, user, unit, activity and file,
 * plus status columns for APP, STAGING and IDM, the staging path, duplicate signature, template,
 * size, media totals and email status.
 */
using System;

namespace eInspectionPlus.Model.Report
{
    public class FileUploadStatusReport
    {
        public DateTime TransactionDate { get; set; }
        public string Company { get; set; } = string.Empty;
        public int TransactionId { get; set; }
        public string? UserName { get; set; } = string.Empty;
        public string? UnitNo { get; set; } = string.Empty;
        public string? Activity { get; set; } = string.Empty;
        public string? FileName { get; set; } = string.Empty;
        public string? Status { get; set; } = string.Empty;
        public string? APP { get; set; } = string.Empty;
        public string? STAGING { get; set; } = string.Empty;
        public string? IDM { get; set; } = string.Empty;
        public string? FileStagingPath { get; set; } = string.Empty;
        public string? DuplicateSignature { get; set; } = string.Empty;
        public string? TemplateName { get; set; } = string.Empty;
        /// <summary>
        /// FileSize and TotalMediaDetails are text, so any numeric use needs parsing.
        /// </summary>
        public string? FileSize { get; set; } = string.Empty;
        public string? TotalMediaDetails { get; set; } = string.Empty;
        public string? EmailStatus { get; set; } = string.Empty;
    }
}
