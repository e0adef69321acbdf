/*
 * A menu row with code, description, type, active and inactive image, sort order and active flag;
 * LocalDbContext keys it by MenuId.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstAppMenu
    {
        public int MenuId { get; set; }
        public string MenuCode { get; set; }
        public string MenuDescription { get; set; }
        public string MenuType { get; set; }
        public string ActiveImage { get; set; }
        public string InactiveImage { get; set; }
        public int SortOrder { get; set; }
        public bool IsActive { get; set; }
    }
}
