/*
 * Holds a country's id, name and dialing code.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstCountry
    {
        public int CountryId { get; set; }
        public string CountryName { get; set; }
        public string DialingCode { get; set; }
    }
}
