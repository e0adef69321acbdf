/*
 * Contract header values with dates kept as strings and amounts as decimals; each of the four
 * decimal amounts has a matching bool Specified flag that stays false unless set, so a 0 amount
 * and an absent one can be told apart.
 */
namespace eInspectionPlus.Model.Application
{
    public class RentalContractDetails
    {
        public string contractNoField { get; set; }

        public string startDateField { get; set; }

        public string endDateField { get; set; }

        public decimal amountField { get; set; }

        public bool amountFieldSpecified { get; set; }

        public decimal taxField { get; set; }

        public bool taxFieldSpecified { get; set; }

        public decimal totalField { get; set; }

        public bool totalFieldSpecified { get; set; }

        public string statusField { get; set; }

        public decimal insuranceField { get; set; }

        public bool insuranceFieldSpecified { get; set; }

        public string currencyField { get; set; }
    }
}
