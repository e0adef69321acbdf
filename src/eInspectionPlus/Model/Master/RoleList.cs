/*
 * One page of Role rows with its Pager, a search string, the sort column, previous sort column and
 * sort order.
 */
using System.Collections.Generic;
using eInspectionPlus.Model.Common;

namespace eInspectionPlus.Model.Master
{
    public class RoleList
    {
        public List<Role> listRoleDetails { get; set; }
        public Pager Pager { get; set; }
        public string Search { get; set; }
        public string SortBy { get; set; }
        public string PrevSortBy { get; set; }
        public string SortOrder { get; set; }
    }
}
