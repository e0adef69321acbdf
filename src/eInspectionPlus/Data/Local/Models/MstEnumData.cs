/*
 * Holds one list entry as key, stored value and display text, with a display order and an active
 * flag.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstEnumData
    {
        public int EnumDataId { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public string DisplayValue { get; set; }
        public int DisplayOrder { get; set; }
        public bool IsActive { get; set; }
    }
}
