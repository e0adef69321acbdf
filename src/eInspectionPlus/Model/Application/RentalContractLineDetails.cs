/*
 * One rental contract line with position, unit and sequence numbers, model, status, dates, serial
 * number and charge fields, all as strings. The four money values, tax, total, insurance and
 * amount, are doubles, each paired with a bool Specified flag that defaults to false, so a reader
 * can tell an unset 0 from a real one.
 */
namespace eInspectionPlus.Model.Application
{
    public class RentalContractLineDetails
    {

        /// <summary>
        /// Position and sequence numbers are strings here, while InspectionQueue holds
        /// rentalPosition and rentalSequence as ints, so passing them across needs parsing.
        /// </summary>
        public string rentalPositionNumberField { get; set; }

        public string rentalUnitNumberField { get; set; }

        public string rentalSequenceNumberField { get; set; }

        public string rentalModelCodeField { get; set; }

        public string rentalModelDescriptionField { get; set; }

        /// <summary>
        /// Amounts here are double, whereas RentalContractDetails uses decimal.
        /// </summary>
        public double rentalTaxAmountField { get; set; }

        public bool rentalTaxAmountFieldSpecified { get; set; }

        public double rentalTotalAmountField { get; set; }

        public bool rentalTotalAmountFieldSpecified { get; set; }

        public string rentalStatusField { get; set; }

        public string rentalStartDateField { get; set; }

        public string rentalEndDateField { get; set; }

        public string rentalManufacturerField { get; set; }

        public string rentalSerialNumberField { get; set; }

        public string rentalPlannedDeliveryDateField { get; set; }

        public double rentalInsuranceField { get; set; }

        public bool rentalInsuranceFieldSpecified { get; set; }

        public double rentalAmountField { get; set; }

        public bool rentalAmountFieldSpecified { get; set; }

        public string rentalItemTypeField { get; set; }

        public string rentalChargeCodeField { get; set; }

        public string rentalChargeDescField { get; set; }

        public string rentalLineTypeField { get; set; }

        public string rentalUnitDescriptionField { get; set; }

    }
}
