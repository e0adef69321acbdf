/*
 * A list of ERPModel entries with a separately set TotalCount.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class ModelList
    {
        public List<ERPModel> models { get; set; }
        public int TotalCount { get; set; }

    }
}
