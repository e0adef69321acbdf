/*
 * Request and response shapes around one QuickAddEquipment record: quickAddEquipment holds
 * quickAddEquipmentRequest, which holds DataArea, which holds QuickAddEquipment with its nested
 * equipDetails. The response type reuses the same DataArea, so both directions share one shape and
 * a change to it affects both.
 */
namespace eInspectionPlus.Model.Application
{
    /// <summary>
    /// Lowercase quickAddEquipment and upper-case QuickAddEquipment are separate classes because C#
    /// names are case-sensitive.
    /// </summary>
    public class quickAddEquipment
    {
        public quickAddEquipmentRequest quickAddEquipmentRequest { get; set; }
    }
    public class quickAddEquipmentRequest
    {
        public DataArea DataArea { get; set; }
    }

    public class DataArea
    {

        public QuickAddEquipment QuickAddEquipment { get; set; }
    }

    public class QuickAddEquipment
    {
        public string customer { get; set; }
        public string model { get; set; }
        public string serialNo { get; set; }
        public string custMachine { get; set; }
        public string lineOfBusiness { get; set; }
        public string user { get; set; }
        public string source { get; set; }

        public equipDetails equipDetails { get; set; }

    }
    public class quickAddEquipmentResponse
    {
        public DataArea DataArea { get; set; }
    }
    public class equipDetails
    {
        public string equipType { get; set; }
        public string modelCode { get; set; }
        public string manuf { get; set; }
        public string prodCatg { get; set; }
        public string rentlCatg { get; set; }
        public string desc { get; set; }
        public string ownerCurrEquipOffc { get; set; }
        public string unit { get; set; }
    }
}
