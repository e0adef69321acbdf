/*
 * A product category code and description, both plain strings.
 */
namespace eInspectionPlus.Model.Application
{
    public class ProductCategorys
    {
        public string ProductCategoryCode { get; set; }

        public string ProductCategoryDesc { get; set; }


    }
}
