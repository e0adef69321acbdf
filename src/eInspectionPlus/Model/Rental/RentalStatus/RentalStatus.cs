/*
 * Response shape for a status change, where DataArea carries one RentalContractLinesStatus entry
 * from the Rental namespace.
 */
namespace eInspectionPlus.Model.Rental.RentalStatus
{
    public class changeStatusOfRentalLinesResponse
    {
        public DataArea DataArea { get; set; }
    }

    public class DataArea
    {
        public eInspectionPlus.Model.Rental.RentalContractLinesStatus RentalContractLinesStatus { get; set; }
    }
}
