/*
 * Wraps a list of AuthorizedApps records with its Pager and with the current and previous sort
 * column and direction.
 */
using eInspectionPlus.Model.Common;
using System.Collections.Generic;

namespace eInspectionPlus.Model.Master
{
    public class AuthorizedAppsList
    {
        public List<AuthorizedApps> listAuthorizedApps { get; set; }
        public Pager Pager { get; set; }

        public string? SortBy { get; set; }
        public string? SortOrder { get; set; }
        public string? PrevSortBy { get; set; }
    }
}
