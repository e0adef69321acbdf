/*
 * Unit is a public field, not a property, unlike the Equipment list and count beside it.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class EquipmentListForCycleCountSearch
    {
        public List<string> Unit;
        public List<Equipment> EquipmentsList { get; set; }
        public int TotalCount { get; set; }
    }
}
