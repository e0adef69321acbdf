/*
 * One resource key with one translation property per culture, EnUS through EsMX, an int
 * IsForMobileWeb flag and audit fields; unlike Localization, a single row holds every culture.
 */
using System;

namespace eInspectionPlus.Model.Master
{
    public class Language
    {
        public string ResourceKey { get; set; }
        public string EnUS { get; set; }
        public string FrCA { get; set; }
        public string DeDE { get; set; }
        public string JaJP { get; set; }
        public string EsMX { get; set; }
        public int IsForMobileWeb { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
