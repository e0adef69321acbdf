/*
 * One menu entry with code, description, link, image URL and sort order, active and default flags,
 * and audit fields.
 */
using System;

namespace eInspectionPlus.Model.Common
{
    public class Menu
    {
        public int MenuId { get; set; }
        public string MenuCode { get; set; }
        public string MenuDescription { get; set; }
        /// <summary>
        /// ParentId and ModuleId are nullable, so an entry may have no parent menu and no module;
        /// ModifiedOn is the only nullable date.
        /// </summary>
        public int? ParentId { get; set; }
        public int SortOrder { get; set; }
        public string Url { get; set; }
        public string ImageUrl { get; set; }
        public int? ModuleId { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public bool IsDefault { get; set; }
        public bool IsDefaultPage { get; set; }
    }
}
