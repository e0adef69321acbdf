/*
 * Nine string fields describing a model with its manufacturer, equipment type, product category
 * and line-of-business code and description; ModelID is kept as a string, not a number.
 */
namespace eInspectionPlus.Model.Application
{
    public class ERPModel
    {


        public string ModelName { get; set; }

        public string ModelDesc { get; set; }


        public string ManufacturerCode { get; set; }

        public string ManufacturerDescription { get; set; }

        public string EquipmentType { get; set; }

        public string ProductCategory { get; set; }

        public string LOBCode { get; set; }

        public string LOBDescription { get; set; }

        public string ModelID { get; set; }

    }
}
