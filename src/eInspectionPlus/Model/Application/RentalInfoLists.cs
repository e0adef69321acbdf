/*
 * RentalSales header and RentalLines line lists with an isIntegratorError flag, false by default,
 * and its message string.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class RentalInfoLists
    {
        public List<RentalSales> RentalOrderHeader { get; set; }
        public List<RentalLines> RentalOrderLines { get; set; }
        public bool isIntegratorError { get; set; }
        public string integratorError { get; set; }
    }
}
