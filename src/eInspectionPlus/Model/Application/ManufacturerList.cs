/*
 * A Manufacturer list plus a TotalCount that nothing here derives from it.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class ManufacturerList

    {
        public List<Manufacturer> Manufacturers { get; set; }
        public int TotalCount { get; set; }
    }
}
