/*
 * A Part list plus a TotalCount set separately from it.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class PartListForSearch
    {
        public List<Part> PartsList { get; set; }
        public int TotalCount { get; set; }

    }
}
