/*
 * Wraps a list of EquipmentConfiguration records; the list starts null.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class EquipmentConfigurationList
    {
        public List<EquipmentConfiguration> EquipmentConfList { get; set; }

    }
}
