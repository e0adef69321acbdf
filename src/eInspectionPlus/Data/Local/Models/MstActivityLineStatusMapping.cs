/*
 * Links a rental line status to an activity number; getActivityLineStatusMapping returns every
 * row.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstActivityLineStatusMapping
    {
        public int MappingId { get; set; }
        public string LineStatus { get; set; }
        public int ActivityNo { get; set; }
    }
}
