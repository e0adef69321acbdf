/*
 * Returns whether the meter update was applied, whether it was restricted, and a list of message
 * strings.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class UpdateMeterResponse
    {
        public bool IsUpdated { get; set; }
        public bool IsRestricted { get; set; }
        public List<string> Message { get; set; }
    }
}
