/*
 * Pairs a list of AppVersions with a separate TotalCount that is set independently of that list.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Common
{
    public class AppVersionsList
    {
        public List<AppVersions> AppVersions { get; set; }
        public int TotalCount { get; set; }
    }
}
