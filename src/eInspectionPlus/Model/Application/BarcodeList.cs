/*
 * Pairs a plain list of barcode strings with a list of BarcodeRequest records; neither list is
 * created here, so both start null.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class BarcodeList
    {
        public string EmployeeCode { get; set; }
        public string Company { get; set; }
        public List<string> Barcode { get; set; }
        public string TenantCode { get; set; }
        public List<BarcodeRequest> BarcodeReq { get; set; }
    }
}
