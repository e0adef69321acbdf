/*
 * Wraps a company number and one rental contract line detail for a return office update;
 * ReturnOfficeUpdateResponse reuses the same RentalContractDetail type.
 */
namespace eInspectionPlus.Model.Application
{
    public class ReturnOfficeUpdateRequest
    {
        public string CompanyNo { get; set; }
        public RentalContractDetail RentalContractDetails { get; set; }     
    }
    /// <summary>
    /// Status and ErrorMessage sit beside the input fields, so one instance can carry both the
    /// request values and the outcome.
    /// </summary>
    public class RentalContractDetail
    {
        public string RentalContract { get; set; }
        public string UnitNo { get; set; }
        public string Set { get; set; }
        public string Position { get; set; }
        public string ReturnOffice { get; set; }
        public string SeqNo { get; set; }
        public string Status { get; set; }
        public string ErrorMessage { get; set; }
    }
}
