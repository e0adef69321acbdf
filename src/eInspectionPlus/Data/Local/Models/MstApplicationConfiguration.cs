/*
 * Holds one application setting as a key with a string value, tagged with Company, ServiceCenter
 * and Module, plus the details for listing and editing it (group, description, order, visibility,
 * editability, default) and created and modified audit fields.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class MstApplicationConfiguration
    {
        public int ConfigurationId { get; set; }
        public string Key { get; set; }
        /// <summary>
        /// Kept as text whatever ValueType says; AuthorizedAppsManager.FillForm reads this for the
        /// WebAPIBase key and uses null when no row exists.
        /// </summary>
        public string Value { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public int Module { get; set; }
        public string ValueType { get; set; }
        public string GroupName { get; set; }
        public string Description { get; set; }
        public int ConfigurationType { get; set; }
        public bool IsVisible { get; set; }
        public bool IsEditable { get; set; }
        public string DefaultValue { get; set; }
        public bool IsMELNELINSettings { get; set; }
        public bool IsEETSettings { get; set; }
        public bool IsKeyVault { get; set; }
        public int OrderSequence { get; set; }
        public DateTime? RecLastUpdatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
