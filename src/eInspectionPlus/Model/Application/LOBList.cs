/*
 * A list of ERPLOB entries with a separately set TotalCount.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class LOBList
    {
        public List<ERPLOB> lobs { get; set; }
        public int TotalCount { get; set; }

    }
}
