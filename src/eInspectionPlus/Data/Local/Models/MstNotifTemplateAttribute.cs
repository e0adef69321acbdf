/*
 * Holds one template attribute for a functional point number: its type, value, display text and an
 * IsSummarized flag.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstNotifTemplateAttribute
    {
        public int TemplateAttributeId { get; set; }
        public int FunctionalPointNo { get; set; }
        public string Type { get; set; }
        public bool IsSummarized { get; set; }
        public string AttributeValue { get; set; }
        public string AttributeText { get; set; }
    }
}
