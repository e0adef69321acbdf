/*
 * Mirrors the request shape and returns the company number with a RentalContractDetail.
 */
namespace eInspectionPlus.Model.Application
{
    public class ReturnOfficeUpdateResponse
    {
        public string CompanyNo { get; set; }
        public RentalContractDetail RentalContractDetails { get; set; }
    }
}
