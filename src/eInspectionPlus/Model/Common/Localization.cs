/*
 * One localized resource keyed by ResourceKey, with its value, an optional ResourceValueList of
 * several values, an int IsForMobileWeb flag and audit fields.
 */
using System;
using System.Collections.Generic;

namespace eInspectionPlus.Model.Common
{
    public class Localization
    {
        public string ResourceKey { get; set; }
        public string ResourceValue { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public List<string> ResourceValueList { get; set; }
        public int IsForMobileWeb { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
    }
}
