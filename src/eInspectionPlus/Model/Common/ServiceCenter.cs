/*
 * One service center row with its company, code, description and address, default company and
 * service center values, a Selected flag and a CallFrom value.
 */
namespace eInspectionPlus.Model.Common
{
    public class ServiceCenter
    {
        public string Company { get; set; }
        public string ServCntr { get; set; }
        public string ServCntrDesc { get; set; }
        public string DefaultCompany { get; set; }
        public string DefaultServiceCenter { get; set; }
        public bool Selected { get; set; }
        public string Address { get; set; }
        public string CallFrom { get; set; }
    }
}
