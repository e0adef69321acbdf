/*
 * A Customer list plus a TotalCount that nothing here derives from the list.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class CustomerListForSearch
    {
        public List<Customer> CustomersList { get; set; }
        public int TotalCount { get; set; }

    }
}
