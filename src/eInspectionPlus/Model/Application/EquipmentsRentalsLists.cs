/*
 * Bundles a configuration list, rental info lists and cycle count order lines with an isRentalUnit
 * flag; nothing is created here, so members start null or false.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class EquipmentsRentalsLists
    {
        public EquipmentConfigurationList EquipmentConfigurationList { get; set; }

        public RentalInfoLists RentalInfoLists { get; set; }

        public List<CycleCountOrderDetails> CycleCountOrderDetails { get; set; }
        public bool isRentalUnit { get; set; }

    }
}
