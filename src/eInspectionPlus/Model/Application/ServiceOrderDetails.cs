/*
 * Reports a service order result: its number, a general message and a separate BDE message, a
 * status flag, the linked inspection id and a transaction error flag.
 */
namespace eInspectionPlus.Model.Application
{
    public class ServiceOrderDetails
    {
        public string ServiceOrderNumber { get; set; }
        public string ServiceOrderMessage { get; set; }
        public string ServiceOrderBDEMessage { get; set; }
        public bool ServiceOrderStatus { get; set; }
        public string InspectionId { get; set; }
        public bool TransactionError { get; set; }
    }
}
