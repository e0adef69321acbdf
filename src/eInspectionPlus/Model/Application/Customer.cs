/*
 * Eight string fields for one customer record, with name, address parts and a thumbnail string;
 * nothing is validated and unset fields stay null.
 */
namespace eInspectionPlus.Model.Application
{
    public class Customer
    {
        public string CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string Thumbnail { get; set; }
        public string AddressCode { get; set; }
        public string Address1 { get; set; }
        public string City { get; set; }
        public string Zipcode { get; set; }
        public string State { get; set; }
    }
}
