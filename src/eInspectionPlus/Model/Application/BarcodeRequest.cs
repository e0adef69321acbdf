/*
 * Four office and unit strings with no defaults or checks; unset values remain null.
 */
namespace eInspectionPlus.Model.Application
{
    public class BarcodeRequest
    {
        public string OwnerOffice { get; set; }
        public string CurrentOffice { get; set; }
        public string UnitNo { get; set; }
        public string AppCurrentOffice { get; set; }
    }
}
