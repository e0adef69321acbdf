/*
 * Describes one culture with its code, description, two further culture codes and audit fields;
 * every code string starts empty rather than null.
 */
using System;

namespace eInspectionPlus.Model.Master
{
    public class Culture
    {
        public int CultureId { get; set; }
        public string CultureCode { get; set; } = string.Empty;
        public string CultureDesc { get; set; } = string.Empty;
        public string GMapCultureCode { get; set; } = string.Empty;
        public string ErpcultureCode { get; set; } = string.Empty;
        /// <summary>
        /// IsActive is nullable, so unset is distinct from false.
        /// </summary>
        public bool? IsActive { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; } = string.Empty;
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
    }
}
