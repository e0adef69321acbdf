/*
 * One page of UserDetails with its Pager, search and sort values and CurrentRole; deriving from
 * RoleAuthorization gives the page object permission flags too.
 */
using System.Collections.Generic;
using eInspectionPlus.Model.Common;

namespace eInspectionPlus.Model.Master
{
    public class UserList : RoleAuthorization
    {
        public List<UserDetails> listUserDetails { get; set; }
        public Pager Pager { get; set; }
        public string Search { get; set; }
        public string SortBy { get; set; }
        public string PrevSortBy { get; set; }
        public string SortOrder { get; set; }
        public string CurrentRole { get; set; }
    }
}
