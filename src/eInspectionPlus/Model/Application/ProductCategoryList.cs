/*
 * A ProductCategorys list plus a TotalCount that nothing here computes.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class ProductCategoryList
    {
        public List<ProductCategorys> ProductCategories { get; set; }

        public int TotalCount { get; set; }

    }
}
