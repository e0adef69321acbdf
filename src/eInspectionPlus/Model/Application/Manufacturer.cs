/*
 * A manufacturer code and description pair, both plain strings.
 */
namespace eInspectionPlus.Model.Application
{
    public class Manufacturer
    {
        public string ManufacturerCode { get; set; }
        public string ManufacturerDesc { get; set; }
    }
}
