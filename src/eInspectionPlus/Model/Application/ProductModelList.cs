/*
 * A Models list plus a TotalCount set separately from it.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class ProductModelList
    {
        public List<Models> Models { get; set; }
        public int TotalCount { get; set; }

    }
}
