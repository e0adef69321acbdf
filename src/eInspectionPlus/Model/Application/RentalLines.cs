/*
 * Holds one rental line as a plain data carrier: equipment identity, product, status and customer
 * fields, mostly as strings, plus planned dates and a list of linked activities. Every member is a
 * public auto-property with no logic, so values are only what a caller assigns, and unset strings,
 * dates and the list stay null.
 */
using System;
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class RentalLines
    {
        public string Model { get; set; }
        public string ModelDesc { get; set; }
        public string Manufacturer { get; set; }
        public string StockNo { get; set; }
        public string SerialNo { get; set; }
        public string BarcodeNo { get; set; }
        public string LineStatus { get; set; }
        /// <summary>
        /// Nullable, so a line with no planned delivery or return keeps null instead of
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? PlannedDeliveryDate { get; set; }
        public DateTime? PlannedReturnedDate { get; set; }
        /// <summary>
        /// Declared as a double, not an integer type, so code that reads it as a count has to
        /// convert it.
        /// </summary>
        public double TotalRecords { get; set; }
        public string PositionNo { get; set; }
        public string SequenceNo { get; set; }
        public string ItemType { get; set; }
        public string ChargeCode { get; set; }
        public string Description { get; set; }
        public string ParentUnit { get; set; }
        public string ProductCategory { get; set; }
        public string ProductCategoryDesc { get; set; }
        public string ManufacturerDesc { get; set; }
        public string PhysicalStatus { get; set; }
        public string ConfigurationCode { get; set; }
        public string EquipmentDesc { get; set; }
        public string FleetStatus { get; set; }
        public string MeterReading { get; set; }
        public string RFIDTagNumber { get; set; }
        public string RentReady { get; set; }
        public string Company { get; set; }
        public string CustomerAddress { get; set; }
        public string CustomerPhone { get; set; }
        public string IsTradeInUnit { get; set; }
        public string OldUnitNo { get; set; }
        public string ProductLine { get; set; }
        public string ProductLineDesc { get; set; }
        /// <summary>
        /// Starts as null, not an empty list, so readers must check for null before iterating.
        /// </summary>
        public List<Activity> ActivityInfo { get; set; }
        public string LOBCODE { get; set; }
        public string LOBDESC { get; set; }
    }

    /// <summary>
    /// Pairs an activity number with a session name; the number defaults to 0 when unset.
    /// </summary>
    public class Activity
    {
        public int ActivityNo { get; set; }
        public string IdmSessionName { get; set; }
    }

}
