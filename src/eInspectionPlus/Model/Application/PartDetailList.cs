/*
 * One page of PartDetails with TotalCount, PageSize and PageNo ints defaulting to 0.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class PartDetailList
    {
        public List<PartDetails> PartDetailedList { get; set; }
        public int TotalCount { get; set; }
        public int PageSize { get; set; }
        public int PageNo { get; set; }

    }
}
