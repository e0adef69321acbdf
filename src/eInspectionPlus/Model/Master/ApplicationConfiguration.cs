/*
 * Describes one configuration entry as a key and a value, with type, group, ordering, tenant and
 * audit fields; the value is stored as text whatever its ValueType says.
 */
using System;

namespace eInspectionPlus.Model.Master
{
    public class ApplicationConfiguration
    {
        public int ConfigurationId { get; set; }
        public string? Key { get; set; } = string.Empty;
        public string? Value { get; set; } = string.Empty;
        /// <summary>
        /// Unlike the neighbouring strings, ValueType has no initializer and starts as null.
        /// </summary>
        public string? ValueType { get; set; }
        public string? Description { get; set; } = string.Empty;
        public string? GroupName { get; set; } = string.Empty;
        /// <summary>
        /// CreatedOn is non-nullable, so it reads as DateTime.MinValue until assigned, while
        /// ModifiedOn stays null.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; } = string.Empty;
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; } = string.Empty;
        public string? TenantCode { get; set; } = string.Empty;
        public string? EnumData { get; set; } = string.Empty;
        public bool IsEETSettings { get; set; }
        public int OrderSequence { get; set; }
        public string? ApplicationName { get; set; } = string.Empty;
        public bool IsKeyVault { get; set; }

    }
}
