/*
 * An Equipment list plus a TotalCount that nothing here derives from the list.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class EquipmentListForSearch
    {
        public List<Equipment> EquipmentsList { get; set; }
        public int TotalCount { get; set; }

    }
}
