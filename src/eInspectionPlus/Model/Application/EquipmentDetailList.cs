/*
 * One page of EquipmentDetails with TotalCount, PageSize and PageNo ints that default to 0;
 * nothing here computes them.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class EquipmentDetailList
    {
        public List<EquipmentDetails> EquipmentDetailedList { get; set; }
        public int TotalCount { get; set; }
        public int PageSize { get; set; }
        public int PageNo { get; set; }

    }
}
