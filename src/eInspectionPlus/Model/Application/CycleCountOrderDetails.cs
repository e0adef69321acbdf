/*
 * String fields for one cycle count order line plus two DateTime values; since DateTime is a
 * struct, OrderDate and CreatedDate hold DateTime.MinValue rather than null when never set.
 */
using System;

namespace eInspectionPlus.Model.Application
{
    public class CycleCountOrderDetails
    {
        public string OrderNo { get; set; }
        public DateTime OrderDate { get; set; }
        public string CountNo { get; set; }
        public string EquipmentOffice { get; set; }
        public string OrderSet { get; set; }
        public string CycleCountPosition { get; set; }
        public string UnitNo { get; set; }
        public string SerialNo { get; set; }
        public string LineStatus { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }

    }
}
