/*
 * Request and response shapes for changing rental contract line status: the request lists line
 * entries, each naming a contract and unit with old and new status, message, question and answer
 * fields, a return date and its inspections.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace eInspectionPlus.Model.Rental
{
    public class changeStatusOfRentalLines
    {
        public changeStatusOfRentalLinesRequest changeStatusOfRentalLinesRequest { get; set; }
        /// <summary>
        /// Qualified with RentalStatus because the response type is declared in that namespace,
        /// beside a DataArea distinct from this namespace's own.
        /// </summary>
        public RentalStatus.changeStatusOfRentalLinesResponse changeStatusOfRentalLinesResponse { get; set; }
    }

    public class changeStatusOfRentalLinesRequest
    {
        public List<RentalContractLinesStatus> RentalContractLinesStatus { get; set; }
    }

    public class RentalContractLinesStatus
    {
        public string rentContNo { get; set; }
        public string unit { get; set; }
        public string oldStatus { get; set; }
        public string newStatus { get; set; }
        public string mesg { get; set; }
        public string retXMLStruct { get; set; }
        public List<inspectionDetails> inspectionDetails { get; set; }
        public string employeeCode { get; set; }
        public string questionCode { get; set; }
        public string answer { get; set; }
        public string question { get; set; }
        public string returnDate { get; set; }
    }

    public class inspectionDetails
    {
        public string unitNo { get; set; }
        public string inspectionNo { get; set; }
    }
}
