/*
 * Holds one page of ServiceCenter entries together with the page size, the page number and a total
 * count.
 */
using eInspectionPlus.Model.Common;
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class ServiceCenterList
    {
        public List<ServiceCenter> ServiceCenters { get; set; }
        public int PageSize { get; set; }
        public int PageNo { get; set; }
        public int TotalCount { get; set; }
    }
}
