/*
 * Gathers lists of company and service center links, configuration entries, default companies,
 * localization entries and vendors, plus many single settings, into one object. Every setting is a
 * nullable string, including ones whose names read like flags or numbers, so callers must
 * null-check and parse them.
 */
using eInspectionPlus.Model.Common;
using System.Collections.Generic;

namespace eInspectionPlus.Model.Master
{
   public class CompSCAppConViewModel
    {
        public List<ComServCentr>? listCompServiceCenters { get; set; }
        public List<ApplicationConfiguration>? listAppConfig { get; set; }
        /// <summary>
        /// listDefaultCmpanies reuses ComServCentr, the same element type as
        /// listCompServiceCenters.
        /// </summary>
        public List<ComServCentr>? listDefaultCmpanies { get; set; }
        public List<eInspectionPlus.Model.Common.Localization>? listlocal { get; set; }
        public List<Vendors>? listVendors { get; set; }
        public string? ShortDate { get; set; }
        public string? LongDate { get; set; }
        public string? TimeFormat { get; set; }
        public string? SendReportAs { get; set; }
        public string? IsTradeIn { get; set; }
        public string? BranchRestriction { get; set; }
        public string? IsOpenMailBox { get; set; }
        /// <summary>
        /// PageSize is text, so a value such as "25" must be parsed to an integer before use, and a
        /// null or non-numeric value handled.
        /// </summary>
        public string? PageSize { get; set; }
        public string? ShowConfigurationLookup  { get; set; }
        public string? ShowExpiredUnit { get; set; }
        public string? ShowRentReady { get; set; }
        public string? IsPrintEnabled { get; set; }
        public string? Printer { get; set; }
        public string? PrinterPlatform { get; set; }
        public string? RentalContract { get; set; }
        public string? RentalContractUpdate { get; set; }
        public string? ApplePushVendor { get; set; }
        public string? OneIDM { get; set; }
        public string? TwoIDM { get; set; }
        public string? ThreeIDM { get; set; }
        public string? MeterUpdate { get; set; }
        public string? RentalReturnDateUpdate { get; set; }
        public string? RestrictActivity { get; set; }
        public string? ShowProductLine { get; set; }
        public string ? AutoUpdateRentReady { get; set; }
        public string? RentReadyUpdateActivity { get; set; }
        public string? DisableRentReadyOnActivity { get; set; }
        public string? UpdateMeterWithOutSO { get; set; }
    }
}
