/*
 * Holds one rental contract's number and status, with its start and end dates kept as strings.
 */
namespace eInspectionPlus.Model.Rental
{
    public class RentalContract
    {
        public string contractNo { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public string status { get; set; }
    }
}
