/*
 * One attribute tied to a functional point through FunctionalPointId, with a type, a value and
 * text pair, an IsSummarized flag and audit fields in which only the modification fields may be
 * null.
 */
using System;

namespace eInspectionPlus.Model.Common
{
    public class TemplateAttribute
    {
        public int TemplateAttributeId { get; set; }
        public int FunctionalPointId { get; set; }
        public string Type { get; set; }
        public bool IsSummarized { get; set; }
        public string AttributeValue { get; set; }
        public string AttributeText { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
