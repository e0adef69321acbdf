/*
 * Links a unit number to an inspection number; UpdateRentalStatus holds an array of these.
 */
namespace eInspectionPlus.Model.Application
{
    public class RentalStatusInspectionDetails
    {
        public string UnitNo { get; set; }
        public string InspectionNo { get; set; }
    }
}
