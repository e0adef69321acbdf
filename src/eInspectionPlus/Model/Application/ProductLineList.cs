/*
 * A ProductLine list plus a TotalCount set separately from it.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class ProductLineList
    {
        public List<ProductLine> ProductLines { get; set; }
        public int TotalCount { get; set; }
    }
}
