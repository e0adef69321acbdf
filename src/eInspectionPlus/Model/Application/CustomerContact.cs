/*
 * Five string contact fields keyed by CustomerId; no format is enforced on the phone or email
 * strings.
 */
namespace eInspectionPlus.Model.Application
{
    public class CustomerContact
    {
        public string Telephone { get; set; }
        public string CellNumber { get; set; }
        public string EmailId { get; set; }
        public string CustomerName { get; set; }
        public string CustomerId { get; set; }
    }
}
