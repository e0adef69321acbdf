/*
 * Lists one culture by its code and description.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstCulture
    {
        public string CultureCode { get; set; }
        public string CultureDesc { get; set; }
    }
}
