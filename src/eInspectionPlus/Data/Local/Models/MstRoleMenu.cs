/*
 * Holds one menu entry placed in a tree through ParentId, with a code, description and SortOrder.
 * Each right (View, New, Edit, Delete, Authorize) has a plain flag and a matching Select flag.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstRoleMenu
    {
        public int RoleMenuId { get; set; }
        public int ParentId { get; set; }
        public string RoleMenuCode { get; set; }
        public string RoleMenuDescription { get; set; }
        public bool View { get; set; }
        public bool New { get; set; }
        public bool Edit { get; set; }
        public bool Delete { get; set; }
        public bool Authorize { get; set; }
        public bool ViewSelect { get; set; }
        public bool NewSelect { get; set; }
        public bool EditSelect { get; set; }
        public bool DeleteSelect { get; set; }
        public bool AuthorizeSelect { get; set; }
        public int SortOrder { get; set; }
        public bool IsActive { get; set; }
    }
}
