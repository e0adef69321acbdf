/*
 * Three strings; the code member is named EquipmetOfficeCode, so references must use that exact
 * spelling.
 */
namespace eInspectionPlus.Model.Application
{
    public class EquipmentOffice
    {
        public string ServiceCenter { get; set; }
        public string EquipmetOfficeCode { get; set; }
        public string EquipmentOfficeDesc { get; set; }
    }
}
