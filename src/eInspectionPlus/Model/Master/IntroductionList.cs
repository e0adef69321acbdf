/*
 * Pairs a list of Introduction entries with a total count.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Master
{
    public class IntroductionList
    {
        public List<Introduction> Introductions { get; set; }
        public int TotalCount { get; set; }
    }
}
