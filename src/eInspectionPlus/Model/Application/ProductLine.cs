/*
 * A product line code and description, both plain strings.
 */
namespace eInspectionPlus.Model.Application
{
    public class ProductLine
    {
        public string ProductLineCode { get; set; }

        public string ProductLineDesc { get; set; }

    }
}
